using System.Collections.Generic;

[System.Serializable]
public class AddToPoolProperty {
    public enum AddType {
        None, ReplaceLast, ReplaceAll, AddStack
    }
    public AddType addType = AddType.None;
    public string poolName = string.Empty;
    public string dependsOn = string.Empty;
}

class CommandsPoolUndo {
    public string undoName;
    public CommandsPool poolState; // saves the pool state in this undo
}

/// <summary>
/// An ordered list of screen commands with named undo snapshots.
/// </summary>
[System.Serializable]
public class CommandsPool {
    public string name = string.Empty;
    private bool instanceIsUndo = false;
    private List<CommandsPoolUndo> undoList = new List<CommandsPoolUndo>();

    private List<CreatePrefabCommand> commands = new List<CreatePrefabCommand>();

    private CommandsPool() {

    }

    // this allows to not register undo if this pool is the pool generated for undo.
    public bool InstanceIsUndo {
        get {
            return instanceIsUndo;
        }
        set {
            instanceIsUndo = value;
        }
    }

    public List<CreatePrefabCommand> Commands {
        get {
            return commands;
        }
        set {
            commands = value;
        }
    }

    /// <summary>
    /// AddType None matches no case, so the command is not added.
    /// </summary>
    public void ProcessDo(CreatePrefabCommand c) {
        switch (c.addToPoolProperty.addType) {
            case AddToPoolProperty.AddType.ReplaceLast:
                replaceLast(c);
                break;
            case AddToPoolProperty.AddType.ReplaceAll:
                replaceAll(c);
                break;
            case AddToPoolProperty.AddType.AddStack:
                addStack(c);
                break;
        }
    }

    /// <summary>
    /// Only the first dependency is released. It is undone only once nothing else depends on it.
    /// </summary>
    public void ProcessUnDo(CreatePrefabCommand c) {
        // this is used to undo dependicies for example when there is a pool that pushes holder1 then holder2
        // the template pushes template 1 then mask.
        // if mask is undoed we should undo template 1 since its result will display in mask.
        if (c.dependsOn.Count > 0) {
            CreatePrefabCommand comd = c.dependsOn[0];
            comd.dependingMe.Remove(c);
            c.dependsOn.Remove(comd);
            if (comd.dependingMe.Count == 0) {
                comd.UnDo();
            }
        }
    }

    /// <summary>
    /// With undo true each command runs UnDo; otherwise it is stopped. Both ways empty the list and
    /// drop every snapshot.
    /// </summary>
    public void Clear(bool undo) {
        for (int i = 0; i < commands.Count; i++) {
            CreatePrefabCommand c = commands[i];
            if (undo) {
                c.UnDo();
            } else {
                c.Stop();
            }
        }
        commands.Clear();
        undoList.Clear();
    }

    /// <summary>
    /// If the last command's first create entry equals c's dependsOn, the last command is kept
    /// alive as c's dependency and c takes its slot. Example: pool [holder1] plus c depending on
    /// "holder1" gives pool [c], with holder1 still running. Otherwise the last command is stopped;
    /// its own dependency passes to c if c names it, and is stopped if not.
    /// </summary>
    void replaceLast(CreatePrefabCommand c) {
        int pos = commands.Count - 1;
        if (pos >= 0) {
            CreatePrefabCommand comd = commands[pos];
            if (commands[pos].create[0] == c.addToPoolProperty.dependsOn) {
                c.dependsOn.Add(commands[pos]);
                commands[pos].dependingMe.Add(c);
                commands[pos] = c;
            } else {
                if (comd.dependsOn.Count > 0) {

                    CreatePrefabCommand comd2 = comd.dependsOn[0];
                    comd2.dependingMe.Remove(comd);
                    comd.dependsOn.Remove(comd2);
                    if (c.addToPoolProperty.dependsOn == comd2.create[0]) {
                        comd2.dependingMe.Add(c);
                        c.dependsOn.Add(comd2);
                    } else {
                        comd2.Stop();
                    }
                }

                commands[pos].Stop();
                commands[pos] = c;
            }
        } else {
            commands.Add(c);
        }
    }

    /// <summary>
    /// Every command is stopped, not undone.
    /// </summary>
    void replaceAll(CreatePrefabCommand c) {
        for (int i = 0; i < commands.Count; i++) {
            commands[i].Stop();
        }
        commands.Clear();
        commands.Add(c);
    }

    void addStack(CreatePrefabCommand c) {
        commands.Add(c);
    }


    /// <summary>
    /// The snapshot copies the list, not the commands, so later changes to a command show in it.
    /// </summary>
    public void RegisterUndo(string undoName) {
        CommandsPoolUndo cpu = new CommandsPoolUndo();
        cpu.undoName = undoName;
        CommandsPool cp = new CommandsPool();
        cp.InstanceIsUndo = true;
        cpu.poolState = cp;
        cp.name = name;
        List<CreatePrefabCommand> com = new List<CreatePrefabCommand>();
        com.AddRange(commands);
        cp.commands = com;
        undoList.Add(cpu);
    }

    // this is used when a command is performed e.g. template is selected but it doesnt download
    // and select its inside it will register a new undo. but the mask and the background are still consistence
    // and its not wise to add a new undo for them. so i added this function to withdraw the previous undo.
    public void PopLastUndo() {
        if (undoList.Count > 0) {
            undoList.RemoveAt(undoList.Count - 1);
        }
    }

    /// <summary>
    /// Finds the newest snapshot with this name, drops it and every newer one, restores its list
    /// and runs Do on each command. An unknown name changes nothing.
    /// </summary>
    public void Undo(string undoName) {
        for (int i = undoList.Count - 1; i >= 0; i--) {
            if (undoList[i].undoName == undoName) {
                if (i < undoList.Count - 1) {
                    undoList.RemoveRange(i + 1, undoList.Count - i - 1);
                }
                commands.Clear();
                commands.AddRange(undoList[i].poolState.Commands);
                undoList.RemoveAt(i);
                for (int j = 0; j < commands.Count; j++) {
                    commands[j].Do();
                }

                break;
            }
        }
    }
}
