/*
 * Discovers game servers by resolving numbered host names with asynchronous DNS and lays out one
 * icon per resolved server in a horizontal row. Enabling the object schedules doFill after one
 * second, which starts DoFill by name so OnDisable can stop it by that name. DoFill sends one
 * lookup every 0.1 s, while the callbacks, running off the main thread, add results under a lock
 * or count failures. After more than four failures it waits 2 s for late replies, hides the
 * loading indicator and calls CreateServers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NetworkPhysicalServersFiller : MonoBehaviour
{
	private GuiManager gui;
	public GameObject physicalServerIcon;
	public UIGridPaging paging ;
	public UIGridSelected grid ;
	public UIDraggableCamera viewCamera ;
	public Transform rootForBounds;
	public Vector2 cellSize ;
	public Vector3 scale = Vector3.one ;
    public GameObject joinButton;
	
	/// <summary>
	/// Placement cursor for the next icon; reset to zero in DoFill so a refill starts from the same
	/// origin.
	/// </summary>
	private Vector3 pos = Vector3.zero;
	
	private List<PhysicalServerCreate> physicalServers = new List<PhysicalServerCreate>();
	
	/// <summary>
	/// Failed lookups so far, raised by GetHostAddressesCallback and read by DoFill's loop to
	/// decide when to stop.
	/// </summary>
	private int failCount;
	
    private IEnumerator Start ()
	{
        Debug.LogError("Is this used?!!!");
		grid.Clear();
		paging.SendMessage("BuildPages");	
		yield return null;
	}
	
	private void OnEnable()
	{
		if(!Manager.Instance.Release) Debug.Log("OnEnable NetworkPhysicalServersFiller");
		
		Invoke("doFill" , 1.0f);
	}
	
	private void OnDisable()
	{
		StopCoroutine("DoFill");
		if(Manager.Instance)
			Manager.Instance.HideLoading("Request Physical Servers");
	}

	private void doFill()
	{
		StartCoroutine("DoFill");
	}

    private IEnumerator DoFill()
	{
		physicalServers.Clear();
		
		failCount = 0;
		
		pos = Vector3.zero;
		
		gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		grid.Clear();
		paging.SendMessage("BuildPages");

        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;

        // Polls once a second until a NetworkLobby exists.
        while (lobby == null)
        {
            yield return new WaitForSeconds(1);
            lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        }

		UITable table = this.GetComponent<UITable>() ;

		Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		if(m) m.ShowLoading("Request Physical Servers",true,false, false);
		if(gui == null) gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		grid.Clear();
		paging.SendMessage("BuildPages");		
		
		for(int idx=0; ; idx++)
		{	
			// Index 0 sends no lookup, so server ids start at 1.
			if(idx != 0)
			{
				string physicalHostName = "srv"+idx+".gameservers.example";

				System.Net.Dns.BeginGetHostAddresses(physicalHostName,new AsyncCallback(GetHostAddressesCallback),idx);
			}
			
			yield return new WaitForSeconds(0.1f);	

			if(failCount > 4)
			{
				yield return new WaitForSeconds(2.0f) ;
				
				if(m) m.HideLoading("Request Physical Servers");
					
				if(physicalServers.Count > 0)
				{
					CreateServers();
				}
				break;
			}
		}
	}
	
	private void CreateServers()
	{
		if(physicalServers.Count == 0)return;
		
		// Sorting by id keeps icons in host-number order whatever order the DNS replies arrived
		// in.
		physicalServers.Sort(delegate(PhysicalServerCreate go1, PhysicalServerCreate go2){
			return go1.id.CompareTo(go2.id);
		});
		
		// Shifts the cursor left by half the row width. Because it advances before each icon is
		// placed, 4 servers with cellSize.x 100 land at -100, 0, 100 and 200.
		pos.x -= cellSize.x*physicalServers.Count *0.5f;

        for (int i = 0; i < physicalServers.Count; i++)
        {
            PhysicalServerCreate server = physicalServers[i];

            
            GameObject view = (GameObject)Instantiate(
                physicalServerIcon, pos, Quaternion.identity);			
            PhysicalServerInformation info = view.GetComponent<PhysicalServerInformation>();
            info.grid = grid;
            info.Namelabel = "Server " + server.id;
            info.masterServerIP = server.ip;
            info.facilatorIP = server.ip;
            info.joinButton = joinButton;
            info.Init();

            Vector3 scalePom = physicalServerIcon.transform.localScale;

            pos.x += cellSize.x;

            view.name = "server_" + server.id;
            view.transform.parent = this.transform;
            view.transform.localPosition = pos;
            view.transform.localScale = scalePom;
            
            // read drag camera data from serves camera and apply to drag camera script data
            UIDragCamera draggableCamera = view.GetComponent<UIDragCamera>();
            if (draggableCamera)
            {
                draggableCamera.draggableCamera =  viewCamera;
                draggableCamera.draggableCamera.rootForBounds = rootForBounds;
            }
        }
    }

    class PhysicalServerCreate
    {
        public int id;
        public string ip;
    }
	
	private void GetHostAddressesCallback(IAsyncResult result)
	{		
		try
		{
			IPAddress[] addresses = System.Net.Dns.EndGetHostAddresses(result);
			// Only the first address is used; an empty result throws here and, like a failed
			// resolve, is counted as a failure.
			IPAddress nasAddress = addresses[0];

			PhysicalServerCreate server = new PhysicalServerCreate();
			// AsyncState carries the index passed to BeginGetHostAddresses, which becomes the
			// server id.
			server.id = (int)result.AsyncState;
			string c = nasAddress.ToString();
			server.ip = c;

            lock (physicalServers)
            {
                physicalServers.Add(server);
            }
		}
		catch(Exception )
		{
            ++failCount;
		}
	}
	
	
	private void OnDestroy()
	{
		if(Manager.Instance)
			Manager.Instance.HideLoading("Request Physical Servers");
		
	}
}
