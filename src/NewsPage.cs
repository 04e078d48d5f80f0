/*
 * Shows inbox news newest first in a recycled list. OnReceiveIMNews stores and sorts the items and
 * sets a flag, and Update turns that flag into a single Refresh. Refresh passes the row count to
 * betterList, and UpdateItems fills the visible NewsItem rows starting from index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Inbox/Page/Notification")]
public class NewsPage : MonoBehaviour
{
	public BetterList betterList;

	protected List<string> myNews = new List<string>();

	public List<IMNews> news = new List<IMNews>();

	private bool update;

	private void Start()
	{
	}

	private void OnEnable()
	{
		InboxManager.OnReceiveIMNews += new InboxManager._OnReceiveIMNews(this.OnReceiveIMNews);
		InboxManager.instance.allNews.Sort((IMNews x, IMNews y) => -1 * x.creationTimeInLong().CompareTo(y.creationTimeInLong()));
		this.OnReceiveIMNews(InboxManager.instance.allNews);
		this.Refresh();
		InboxUIHandler.instance.Reset();
	}

	private void OnDisable()
	{
		InboxManager.OnReceiveIMNews -= new InboxManager._OnReceiveIMNews(this.OnReceiveIMNews);
	}

	public void UpdateItems(int index)
	{
		List<string> list = new List<string>();
		NewsItem[] componentsInChildren = this.betterList.transform.GetComponentsInChildren<NewsItem>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			int num = i + index;
			// index counts from 1: with index 1, the first row shows news[0], and rows past the
			// end get null and -1.
			num--;
			if (this.news.Count > num && num >= 0)
			{
				IMNews iMNews = this.news[num];
				componentsInChildren[i].Setup(iMNews, num);
				list.Add(iMNews.id);
			}
			else
			{
				componentsInChildren[i].Setup(null, -1);
			}
		}
		this.myNews.Clear();
		this.myNews.AddRange(list);
	}

	public void Refresh()
	{
		this.betterList.DoFilling(this.news.Count);
	}

	public void Update()
	{
		if (this.update)
		{
			this.update = false;
			this.Refresh();
		}
	}

	public void OnReceiveIMNews(List<IMNews> n)
	{
		this.news = n;
		// Negating CompareTo puts larger creation times first. The list passed in is kept by
		// reference, so it is reordered too.
		this.news.Sort((IMNews x, IMNews y) => -1 * x.creationTimeInLong().CompareTo(y.creationTimeInLong()));
		this.update = true;
	}
}
