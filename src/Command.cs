/*
 * Base class for UI-driven commands. A trigger chooses whether Do runs on awake, start, press or
 * click, and Do hands a clone of the command to the Manager, which stacks and records it when
 * those flags allow. When a command completes or its undo completes, a chained list of commands
 * runs in order, and the state field tracks progress through the CommandState values. Subclasses
 * override Clone and copy the shared fields with CloneBaseFrom.
 */
using System.Collections.Generic;
using UnityEngine;

public class Command : MonoBehaviour {
    public enum TriggerType { None, OnAwake, OnStart, OnPress, OnClick, OnEnable }
    public enum CommandState { None, Do, IsDoing, Done, UnDo, IsUndoing, UnDoDone }

    public bool Unlocalized = false;
    public static Command Empty = new Command();
    /// <summary>
    /// Resolved on first read, from an existing Manager in the scene or else from one instantiated
    /// from the "manager" resource.
    /// </summary>
    public Manager manager {
        get {
            if (_manager == null) Init();
            return _manager;
        }
        set {
            _manager = value;
        }
    }
    protected Manager _manager;
    public TriggerType trigger;
    public bool isEmpty;
    //order is important so I choose CommandState instead of bool :)
    public CommandState state = CommandState.None;
    public List<Command> onDoneCommands = new List<Command>();
    public List<Command> onUnDoneCommands = new List<Command>();
    public string progress = string.Empty; // stores the downloaded bytes
    public string data = string.Empty; // stores the data for example in CreatePrefabCommand is the gui that should be created.
    public bool addToStack = true; // if false, is will not be added to stack...
    public bool undoOnEscape = true;
    public AudioClip doAudio;
    public AudioClip undoAudio;
    public bool freezUser = false;
    public bool ableToCancel = false;
    public bool addToHistory = true;
    public AddToPoolProperty addToPoolProperty = new AddToPoolProperty();

    /// <summary>
    /// Without Manager.Instance, the trigger is skipped and an error is logged; Start does the
    /// same.
    /// </summary>
    public virtual void Awake() {
        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }

        if (trigger == TriggerType.OnAwake) {
            Do();
        }
    }

    public virtual void Start() {
        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }

        if (trigger == TriggerType.OnStart) {
            Do();
        }
    }

    public virtual void Stop() {
        // this function is being called when there are which one should remove this 
        // like Stop all command which are downloading files.

    }

    public virtual void Pause() {
        
    }

    public virtual void Resume() {
        
    }

    private void Init() {
        _manager = FindObjectOfType(typeof(Manager)) as Manager;

        if (_manager == null) {
            GameObject go = (GameObject)Resources.Load("manager", typeof(GameObject));
            manager = ((GameObject)Instantiate(go)).GetComponent<Manager>();
        }
    }

    /// <summary>
    /// An empty command does nothing and keeps its state. Otherwise state becomes Do and progress
    /// is reset, even if the manager check then fails. The manager receives the clone returned by
    /// Clone, not this component.
    /// </summary>
    public virtual void Do() {
        if (isEmpty) {
            return;
        }
        state = CommandState.Do;
        progress = string.Empty;

        if (Manager.Instance == null) {
            Debug.LogError("Please run game from splash");
            return;
        }

        if ((bool)manager) {
            Command c = Clone();
            if (addToStack) {
                manager.AddCommandToStack(c);
            }
            if (addToHistory) {
                manager.AddCommandToHistory(c);
            }
            manager.DoingCommand(c);
        }
    }

    void OnPress(bool isPressed) {


        if (this.trigger != TriggerType.OnPress) {
            return;
        }

        if (isPressed) {
            Do();
            
        }
    }

    void OnClick() {
        if (this.trigger == TriggerType.OnClick) {
            Do();
        }
    }


    public virtual void Active() {

    }


    public virtual void Cancel() {
         
    }

    /// <summary>
    /// Undo works on this instance itself rather than on a clone.
    /// </summary>
    public virtual void UnDo() {
        state = CommandState.UnDo;
        if ((bool)manager) {
            manager.UnDoingCommand(this);
        }
    }

    public virtual void _OnLevelWasLoaded() {

    }

    /// <summary>
    /// Calls Do on each follow-up command in list order. When Unlocalized is set, it then sets the
    /// type of every UILabelDynamic in the scene to None.
    /// </summary>
    public virtual void OnDone() {

        for (int i = 0; i < onDoneCommands.Count; i++) {
            onDoneCommands[i].Do();
        }

        if (Unlocalized) {
            UILabelDynamic[] managedLabels = FindObjectsOfType(typeof(UILabelDynamic)) as UILabelDynamic[];
            for (int i = 0; i < managedLabels.Length; i++) {
                managedLabels[i].type = UILabelDynamic.Type.None;
            }
        }
    }

    public virtual void OnUndoDone() {
        state = CommandState.UnDoDone;
        for (int i = 0; i < onUnDoneCommands.Count; i++) {
            onUnDoneCommands[i].Do();
        }
    }


    /// <summary>
    /// This fallback logs an error and returns a bare Command on a new GameObject under
    /// CommandsRoot, which is created if the scene has none. The clone carries only the manager.
    /// </summary>
    public virtual Command Clone() {
        Debug.LogError("you should override this");
        CommandsRoot commandsRoot = (FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot);
        if (commandsRoot == null) {
            commandsRoot = new GameObject("commandsRoot").AddComponent<CommandsRoot>();
        }
        GameObject g = new GameObject();
        g.name = "commandClone";
        g.transform.parent = commandsRoot.transform;
        Command c = g.AddComponent<Command>();
        c.manager = manager;
        return c;
    }
    /// <summary>
    /// The two chained lists are shared by reference, not copied, so a change through either
    /// command affects both.
    /// </summary>
    public void CloneBaseFrom(Command c) {
        this.manager = c.manager;
        this.trigger = c.trigger;
        this.state = c.state;
        this.data = c.data;
        this.progress = c.progress;
        this.addToStack = c.addToStack;
        this.addToHistory = c.addToHistory;
        this.undoOnEscape = c.undoOnEscape;
        this.doAudio = c.doAudio;
        this.undoAudio = c.undoAudio;
        this.onDoneCommands = c.onDoneCommands;
        this.onUnDoneCommands = c.onUnDoneCommands;
    }
}
