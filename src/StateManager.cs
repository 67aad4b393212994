/*
 * Keeps a static undo/redo history of domino adds and deletes. Each State records the affected
 * objects and their DominoState snapshots. Undo and redo never destroy objects; they only toggle
 * them active or inactive, with index marking the last applied state. Adding a state after undos
 * drops the redo tail, and Clear drops every state; both destroy only the objects of dropped Add
 * states. SetUIManager must be called before AddState or Clear, because both refresh the undo
 * buttons through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class State
{
    public enum StateType
    {
        Add,
        Delete
    };

    public StateType stateType;
    public List<DominoState> dominoStates;
    public List<GameObject> gameObjects;

    public State(StateType s, List<DominoState> ds, List<GameObject> gos)
    {
        stateType = s;
        dominoStates = ds;
        gameObjects = gos;
    }
}

public class StateManager
{
    public static List<State> states = new List<State>();
    public static UIManager uiManager;
    /// <summary>
    /// Ranges from -1 (nothing applied) to states.Count-1; the states after it are undone and can
    /// be redone.
    /// </summary>
    static int index = -1;

    public static void SetUIManager(UIManager ui)
    {
        uiManager = ui;
    }

    public static void Info()
    {
        Debug.Log(string.Format("States: {0}, Index: {1}", states.Count, index));
    }

    public static void Undo()
    {
        if (!hasUndo())
            return;

        State state = states[index];

        // Undoing an add hides its objects and undoing a delete shows them again; Redo applies the
        // reverse.
        if (state.stateType == State.StateType.Add)
        {
            DeactivateObjects(state);
        }
        else if (state.stateType == State.StateType.Delete)
        {
            ActivateObjects(state);
        }
        index--;

        Debug.Log("Undo");
        Info();
    }

    public static void Redo()
    {
        if (!hasRedo())
            return;

        index++;

        State state = states[index];

        if (state.stateType == State.StateType.Add)
        {
            ActivateObjects(state);
        }
        else if (state.stateType == State.StateType.Delete)
        {
            DeactivateObjects(state);
        }

        Debug.Log("Redo");
        Info();
    }

    public static void AddState(State.StateType stateType, List<GameObject> gameObjects)
    {
        // For example, with 5 states and index 2, states 3 and 4 have their Add objects destroyed
        // and are removed, leaving 3.
        if (index < states.Count - 1)
        {
            DeleteRange(index + 1, states.Count - 1);
            states.RemoveRange(index + 1, states.Count - (index + 1));
        }

        index = states.Count - 1;

        // Snapshots are taken when the state is recorded, so they reflect the objects at the time
        // of the action.
        List<DominoState> dominoStates = new List<DominoState>();

        foreach(GameObject go in gameObjects)
        {
            DominoScript ds = go.GetComponent<DominoScript>();
            dominoStates.Add(ds.GetState());
        }

        State state = new State(stateType, dominoStates, gameObjects);
        states.Add(state);

        index = states.Count - 1;

        uiManager.UndoRefresh();

        Debug.Log("AddState");
        Info();
    }

    static void ActivateObjects(State state)
    {
        foreach(GameObject go in state.gameObjects)
        {
            go.SetActive(true);
        }
    }

    static void DeactivateObjects(State state)
    {
        foreach (GameObject go in state.gameObjects)
        {
            go.SetActive(false);
        }
    }

    static void DeleteObjects(int ind)
    {
        foreach(GameObject go in states[ind].gameObjects)
        {
            // An undone delete's objects are back in the scene, so only an add's objects go.
            if (states[ind].stateType == State.StateType.Add)
            {
                GameObject.Destroy(go);
            }
        }
    }

    static void DeleteRange(int start, int end)
    {
        for(int i = start; i <= end; i++)
        {
            DeleteObjects(i);
        }
    }

    public static bool hasUndo()
    {
        return index >= 0;
    }

    public static bool hasRedo()
    {
        return index < states.Count - 1;
    }

    public static void Clear()
    {
        if (index == -1)
            return;

        DeleteRange(0, states.Count - 1);

        states.Clear();

        index = -1;

        uiManager.UndoRefresh();
    }
}
