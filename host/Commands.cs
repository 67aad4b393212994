/*
 * Turns each text line into simulated player input or a report on the game's state. Input commands
 * set the mouse, buttons, scroll and keys and advance frames through Player.Frame. The call and
 * set commands reach component methods and UI fields by reflection, and dump prints labelled lines
 * of state. Components are named by their exact type name plus an index among the components of
 * active objects, in scene order. Call runs only where Scene's tables allow it, which ties what
 * can be clicked to what is shown. Any exception, from a missing word to a failing handler,
 * becomes one error line with the command, and the read loop carries on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's mouse, keys and clicks, one text command a line, as ../shared/scene.md lists them.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Runs of spaces give no empty words, so "mouse  10 20" still has three words. An empty or
        // blank line gives no words, falls to the "" label and matches no case.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "frames":
                    // The frames command runs N frames with the input as it was set; N of 0 or
                    // less runs none.
                    Frames(int.Parse(w[1]));
                    break;
                case "mouse":
                    Input.SetMouse(Number(w[1]), Number(w[2]));
                    break;
                case "press":
                case "release":
                    // With no button number, button 0 is used. Press and release only change
                    // state, so scripts see the change only when a later command runs frames.
                    Input.SetButton(w.Length > 1 ? int.Parse(w[1]) : 0, w[0] == "press");
                    break;
                case "drag":
                    Input.SetMouse(Number(w[1]), Number(w[2]));
                    Input.SetButton(0, true);
                    Frames(1);
                    // For "drag x1 y1 x2 y2 n", the button goes down at the start for one frame.
                    // The mouse then moves in n equal steps, one frame each, and the button is
                    // released with one more frame. For example, from (0,0) to (100,50) with n = 4
                    // the mouse visits (25,12.5), (50,25), (75,37.5) and (100,50). With n = 0 it
                    // releases at the start.
                    int n = int.Parse(w[5]);
                    for (int i = 1; i <= n; i++)
                    {
                        // The difference is a float, so "* i / n" is float division and the steps
                        // are not truncated; the last step, i = n, lands exactly on the end point.
                        Input.SetMouse(Number(w[1]) + (Number(w[3]) - Number(w[1])) * i / n, Number(w[2]) + (Number(w[4]) - Number(w[2])) * i / n);
                        Frames(1);
                    }
                    Input.SetButton(0, false);
                    Frames(1);
                    break;
                case "scroll":
                    // One frame runs inside the command so that scripts read the scroll amount.
                    Input.SetScroll(Number(w[1]));
                    Frames(1);
                    break;
                case "key":
                case "keyup":
                    // The key name must match a KeyCode member exactly, because Enum.Parse<T> with
                    // no ignoreCase argument is case-sensitive.
                    Input.SetKey(Enum.Parse<KeyCode>(w[1]), w[0] == "key");
                    break;
                case "call":
                    Component target = Find(w[1]);
                    string type = target.GetType().Name;
                    // The call is allowed when the type is one of Scene.shownComponents, or when
                    // some wired button for this type and method sits on an object that
                    // GameObject.Find currently sees as active. For example, UIManager.Move passes
                    // only while Context Panel is active.
                    if (!Scene.shownComponents.Contains(type) && !Scene.buttons.Any(b => b.component == type && b.method == w[2] && GameObject.Find(b.sitsOn) != null))
                    {
                        throw new InvalidOperationException("no shown button runs " + type + "." + w[2]);
                    }
                    string[] args = w.Skip(3).ToArray();
                    // The overload is chosen by counting only the parameters that are not
                    // PointerEventData against the words after the method name, so a pointer
                    // handler needs one word fewer than it has parameters. First throws when no
                    // public instance method fits.
                    MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).First(m => m.Name == w[2] && m.GetParameters().Count(p => p.ParameterType != typeof(PointerEventData)) == args.Length);
                    int next = 0;
                    // Each pointer parameter gets a fresh PointerEventData. Every other parameter
                    // takes the next word in order, converted with the invariant culture, so "0.5"
                    // becomes 0.5 for a float parameter. An exception inside the method arrives
                    // wrapped by reflection.
                    method.Invoke(target, method.GetParameters().Select(p => p.ParameterType == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) : Convert.ChangeType(args[next++], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    // Destroys the handler asked for are carried out now instead of at the next
                    // frame, so a following dump no longer lists them.
                    Player.EndOfFrame();
                    break;
                case "set":
                    Component holder = Find(w[1]);
                    // The named public field must hold a Slider, a Toggle or a TMP_InputField; any
                    // other component fails the cast below and is reported as an error.
                    Component field = (Component)holder.GetType().GetField(w[2]).GetValue(holder);
                    if (!field.gameObject.activeInHierarchy)
                    {
                        throw new InvalidOperationException(w[2] + " is not shown");
                    }
                    // The words are rejoined with single spaces, so an input field can get text of
                    // several words, though runs of spaces collapse to one.
                    string value = string.Join(" ", w.Skip(3));
                    if (field is Slider slider)
                    {
                        slider.value = Number(value);
                    }
                    else if (field is Toggle toggle)
                    {
                        toggle.isOn = bool.Parse(value);
                    }
                    else
                    {
                        ((TMP_InputField)field).text = value;
                    }
                    break;
                case "dump":
                    Dump();
                    break;
                case "quit":
                    Application.Quit();
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps the exception of an invoked method, so the inner exception's
            // message is printed when there is one.
            Console.WriteLine("Error in '" + line + "': " + (e.InnerException ?? e).Message);
        }
    }

    static void Frames(int n)
    {
        // Stops early once a quit has been requested, so a long frames command after quit returns
        // at once.
        for (int i = 0; i < n && !Application.isQuitRequested; i++)
        {
            Player.Frame();
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // TYPE or TYPE#I: the I-th (from 0) active component of that type.
    static Component Find(string spec)
    {
        string[] parts = spec.Split('#');
        // Only components on active objects count, in scene order, so an index can shift when a
        // dialog is shown or hidden. The name is compared with the runtime type only, not base
        // types, and ElementAt throws when there are too few matches.
        return Player.Active<Component>().Where(c => c.GetType().Name == parts[0]).ElementAt(parts.Length > 1 ? int.Parse(parts[1]) : 0);
    }

    static void Dump()
    {
        DominoManager dm = DominoManager.dm;
        UIManager ui = dm.uiManager;
        DialogManager dialogs = ui.dialogManager;
        SettingsDialog settings = dialogs.settingsDialog.GetComponent<SettingsDialog>();
        Material[] materials = ui.cm.dominoMaterials;
        LineRenderer line = GameObject.Find("Line Renderer").GetComponent<LineRenderer>();
        Transform camera = Camera.main.transform;
        Console.WriteLine("info: " + ui.infoText.text);
        Console.WriteLine("tool: " + dm.GetTool());
        Console.WriteLine("place: " + DominoManager.place);
        Console.WriteLine("premium: " + PlayerManager.isPremium);
        Console.WriteLine("online: " + CreationManager.isOnline);
        // Names the DialogManager's own public GameObject fields whose object is active by itself;
        // whether its parent is active is not checked.
        Console.WriteLine("dialogs: " + string.Join(" ", typeof(DialogManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => f.GetValue(dialogs) is GameObject g && g.activeSelf).Select(f => f.Name)));
        Console.WriteLine("upgrade: " + dialogs.textReason.text);
        Console.WriteLine("message: " + dialogs.textMessage.text);
        Console.WriteLine("help: " + dialogs.helpDialog.GetComponent<HelpDialog>().textDescription.text);
        Console.WriteLine("settings: " + settings.textSpeed.text + " " + settings.textSensitivity.text + " " + settings.textDistance.text);
        // Prints the 1-based number of the material whose colour equals the swatch's colour. When
        // none matches it prints 0, because FindIndex returns -1.
        Console.WriteLine("colour: " + (Array.FindIndex(materials, m => m.color.Equals(ui.cm.colorImage.color)) + 1));
        Console.WriteLine("selected: " + (dm.selectedDomino == null ? "none" : dm.selectedDomino.transform.position.ToString()) + " " + ui.contextType);
        Console.WriteLine("undo: " + StateManager.hasUndo() + " redo: " + StateManager.hasRedo());
        Console.WriteLine("line: " + line.GetPosition(0) + " " + line.GetPosition(1));
        Console.WriteLine("toppler: " + GameObject.Find("Toppler").transform.position);
        Console.WriteLine("camera: " + camera.position + " " + camera.eulerAngles);
        Console.WriteLine("my creations: " + Names(ui.GetComponent<FileDialog>().myContentPanel));
        Console.WriteLine("online creations: " + Names(ui.GetComponent<FileDialog>().onlineContentPanel));
        foreach (Transform t in dm.dominoesObject.transform)
        {
            Console.WriteLine(string.Format("domino: {0} {1} {2} {3} kinematic {4}", t.gameObject.activeSelf ? "active" : "inactive", t.position, t.eulerAngles, t.GetComponent<MeshRenderer>().material.name, t.GetComponent<Rigidbody>().isKinematic));
        }
    }

    static string Names(GameObject panel)
    {
        // Expects every child of the panel to carry a UICreation. A child without one ends the
        // dump with an error line, after the lines already printed.
        return string.Join(", ", panel.transform.Cast<Transform>().Select(t => t.GetComponent<UICreation>().textName.text));
    }
}
