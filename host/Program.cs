// The start: builds the scene, prints the catalogue, then turns typed commands (one per line on
// standard input) into what a user does, letting a frame pass and printing the state after each.
// A file dialog reads its path from the next input line (an empty line cancels).
using System;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the editor from standard input. Main prints the catalogue once and hands over to Run. Run
/// reads one command per line, Do maps each command onto UI events or component calls, and State
/// prints a one-line summary after every command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Usage text printed by the help command. Its coordinates refer to the 1024x768 screen that
    /// Scene builds.
    /// </summary>
    const string Help = @"commands:
  click <control>            button or toggle: yes no cancel UP MID DOWN tog_move tog_rotate tog_scale tog_color
                             btn_edit btn_upload btn_reset btn_default btn_save btn_import btn_export btn_quit
  garment <name>             click a garment in menu two
  yes | no | cancel          answer the pop-up
  mouse <x> <y>              move the mouse (screen 1024x768, origin bottom left)
  press | release            press / release the left mouse button
  key Escape                 press a key
  pick <x> <y>               click the 2D pattern (x 512..1024, y 128..640)
  drag <pattern|model|picker|marker> <x0> <y0> <x1> <y1>
  type <field> <text>        type into rot_x rot_y rot_z scale_x scale_y scale_z hex and submit
  wait <seconds>             let frames pass
  queue <n>                  set the model's render queue
  cam <show|hide|stack|unstack|lookat|follow> <New|Edit> [object]
  center                     centre of the selected part's mask
  quit                       quit the program
  help";

    public static void Main()
    {
        // Constructing the Scene wires every object and already runs one frame, so the editor's
        // components are booted before the catalogue is read.
        var scene = new Scene();
        Console.WriteLine("catalogue:");
        // Groups by Tag, which LoaderManager sets to the part index plus one (1 UP, 2 MID, 3
        // DOWN), so the array's empty first slot is never shown. Passing false reads the catalogue
        // as it stands, without copying the samples from StreamingAssets. Groups keep the order
        // first seen, which follows LoaderManager's UP, MID, DOWN scan.
        foreach (var g in LoaderManager.Instance.CollectionClothesesInfo(false).GroupBy(m => m.Tag))
            Console.WriteLine($"  {new[] { "", "UP", "MID", "DOWN" }[g.Key]}: {string.Join(", ", g.Select(m => m.Name))}");
        Console.WriteLine("type help for the commands");
        Run(scene);
    }

    public static void Run(Scene s)
    {
        Console.WriteLine(State(s));
        string line;
        // The loop ends when a command has quit the application or when input reaches end of
        // stream.
        while (!Application.HasQuit && (line = Console.In.ReadLine()) != null)
        {
            // Splitting with empty entries removed lets several spaces separate arguments. Because
            // type rejoins the rest with single spaces, runs of spaces inside typed text collapse
            // to one.
            var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line is skipped without letting a frame pass or printing the state.
            if (a.Length == 0) continue;
            // A failing command prints its message and the loop goes on. The frame and the state
            // print below still run, so any partial effect of the command is shown.
            try { Do(s, a); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            Engine.Frame();
            Console.WriteLine(State(s));
        }
    }

    static void Do(Scene s, string[] a)
    {
        // Invariant culture makes "1.5" parse the same whatever the machine's locale. A missing
        // argument throws, and Run reports that as an error.
        float F(int i) => float.Parse(a[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "help": Console.WriteLine(Help); break;
            // The pop-up answers are shortcuts for clicking the controls Scene registered under
            // these same names.
            case "yes": case "no": case "cancel": Click(s, a[0]); break;
            case "click": Click(s, a[1]); break;
            case "garment":
                // Finds the item by the Name of its MenuData; items whose Clothes is null are
                // skipped.
                var item = s.menuTwo.root.GetComponentsInChildren<MenuTwoItem>().FirstOrDefault(i => i.Clothes != null && i.Clothes.Name == a[1]);
                if (item == null) throw new Exception("no garment " + a[1] + " in menu two");
                // Invoking onClick runs the button's listeners as a real click would. Here that is
                // MenuTwoItem.OnClick, which raises EventCenter.MenuTwoItemClick.
                item.button.onClick.Invoke();
                break;
            // Only the position changes; no pointer event is sent. Code that reads
            // Input.mousePosition sees the new value from the next frame on.
            case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); break;
            case "press": Input.SetButton(true); break;
            case "release": Input.SetButton(false); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); break;
            case "pick":
                if (!s.pointClick.gameObject.activeInHierarchy) throw new Exception("the pattern is not shown");
                // The click goes straight to the canvas's IPointerClickHandler, with no raycast,
                // and the event carries only a position. By Scene's mapping, pick 612 228 lands on
                // mask pixel (50, 50), since 512 + 2·50 = 612 and 128 + 2·50 = 228.
                Send<IPointerClickHandler>(s.pointClick.gameObject, h => h.OnPointerClick(Pointer(F(1), F(2))));
                break;
            case "drag": DragTo(s, a[1], new Vector2(F(2), F(3)), new Vector2(F(4), F(5))); break;
            case "type":
                var f = Control(s, a[1]);
                var text = string.Join(" ", a.Skip(2));
                // Setting the text, then invoking onSubmit and onEndEdit, imitates typing and
                // pressing Enter. Both the legacy InputField and TextMeshPro's field are handled
                // because Scene builds both kinds.
                if (f is InputField uf) { uf.text = text; uf.onSubmit.Invoke(text); uf.onEndEdit.Invoke(text); }
                else if (f is TMP_InputField tf) { tf.text = text; tf.onSubmit.Invoke(text); tf.onEndEdit.Invoke(text); }
                else throw new Exception(a[1] + " is not a field");
                break;
            // Frames run until their summed FrameTime reaches the requested seconds, so wait 0
            // runs none and the count rounds up. With 0.02 s frames, wait 0.05 runs three (t = 0,
            // 0.02, 0.04).
            case "wait": for (float t = 0; t < F(1); t += Engine.FrameTime) Engine.Frame(); break;
            case "queue": s.renderQueue.renderQueur = int.Parse(a[1]); break;
            case "cam":
                // The camera type is parsed by name (New or Edit); any other name throws before
                // any camera changes.
                var type = (VirtualCamera.VirtualCameraType)Enum.Parse(typeof(VirtualCamera.VirtualCameraType), a[2]);
                var vc = VirtualCamera.Instance;
                // A name that matches no object gives a null target, which lookat and follow pass
                // on as null.
                var target = a.Length > 3 ? Find(a[3])?.transform : null;
                if (a[1] == "show") vc.ShowVirtualCamera(type, true);
                else if (a[1] == "hide") vc.ShowVirtualCamera(type, false);
                else if (a[1] == "stack") vc.StackShow(type);
                else if (a[1] == "unstack") vc.StackHide(type);
                else if (a[1] == "lookat") vc.SetVirtualCameraLookAtTarget(type, target);
                else if (a[1] == "follow") vc.SetVirtualCameraFollowTarget(type, target);
                // Prints both virtual cameras after any cam subcommand, including an unrecognised
                // one, which changes nothing.
                Console.WriteLine("cameras: " + string.Join(", ", new[] { "VC_New", "VC_Edit" }.Select(n => Cam(n))));
                break;
            case "center":
                var part = s.SelectedPart ?? throw new Exception("no part selected");
                var fc = part.GetComponentInChildren<FindCenter>();
                // The flag is filled in only when unset, using the marker Scene placed under the
                // pattern pivot.
                if (fc.flag == null) fc.flag = s.centerFlag;
                Console.WriteLine($"center {fc.CenterPosition()} center1 {fc.CenterPosition1()}");
                break;
            case "quit": Application.Quit(); break;
            default: throw new Exception("unknown command " + a[0] + " (type help)");
        }
    }

    /// <summary>
    /// Reads the Cinemachine component on the scene object itself, so the line shows the live
    /// active flag and targets.
    /// </summary>
    static string Cam(string name)
    {
        var go = Find(name);
        var c = go.GetComponent<CinemachineVirtualCamera>();
        return $"{name} {(go.activeSelf ? "on" : "off")} lookAt={c.LookAt?.name ?? "-"} follow={c.Follow?.name ?? "-"}";
    }

    /// <summary>
    /// Searches every root's whole hierarchy, inactive objects included, so a hidden VC_Edit is
    /// still found. The first object with the name wins.
    /// </summary>
    static GameObject Find(string name) =>
        Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => t.name == name)?.gameObject;

    static Selectable Control(Scene s, string name) =>
        s.controls.TryGetValue(name, out var c) ? c : throw new Exception("no control " + name);

    static void Click(Scene s, string name)
    {
        var c = Control(s, name);
        // Refuses what a user could not click: a control inside a hidden panel, or one that is not
        // interactable, such as btn_save as Scene builds it.
        if (!c.gameObject.activeInHierarchy || !c.interactable) throw new Exception(name + " is not available now");
        if (c is Button b) b.onClick.Invoke();
        else if (c is Toggle t) t.isOn = !t.isOn;
        else throw new Exception(name + " is a field: use type");
    }

    static PointerEventData Pointer(float x, float y) => new PointerEventData(null) { position = new Vector2(x, y) };

    /// <summary>
    /// Does nothing when the object has no handler of that kind, so a drag delivers only the events
    /// its target implements.
    /// </summary>
    static void Send<T>(GameObject go, Action<T> handle)
    {
        var h = go.GetComponent<T>();
        if (h != null) handle(h);
    }

    // A drag as the event system delivers it: down, begin, steps with a frame between, end, up.
    static void DragTo(Scene s, string what, Vector2 from, Vector2 to)
    {
        // The pattern drag targets the selected part's followed image, so a part must be picked
        // first.
        var go = what switch
        {
            "pattern" => (s.SelectedPart ?? throw new Exception("no part selected")).imageBeFollow.gameObject,
            "model" => s.drag.gameObject,
            "picker" => s.colorPicker.gameObject,
            "marker" => s.marker.gameObject,
            _ => throw new Exception("drag pattern, model, picker or marker"),
        };
        if (!go.activeInHierarchy) throw new Exception(what + " is not shown");
        Input.mousePosition = from;
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer(from.x, from.y)));
        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(Pointer(from.x, from.y)));
        // Five equal steps, each followed by a frame. Dragging from (0, 0) to (100, 50) sends (20,
        // 10), (40, 20) and so on up to (100, 50), with the mouse moved along.
        for (int i = 1; i <= 5; i++)
        {
            var p = from + (to - from) * (i / 5f);
            Input.mousePosition = p;
            Send<IDragHandler>(go, h => h.OnDrag(Pointer(p.x, p.y)));
            Engine.Frame();
        }
        // End and up both carry the final position, so handlers reading either one see where the
        // drag stopped.
        Send<IEndDragHandler>(go, h => h.OnEndDrag(Pointer(to.x, to.y)));
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer(to.x, to.y)));
    }

    static string State(Scene s)
    {
        var part = s.SelectedPart;
        // The tip and pop-up texts appear only while their roots are shown; otherwise the summary
        // prints "-".
        var tip = s.tips.root.activeInHierarchy ? s.tips.tips.text : "-";
        var pop = s.popPanel.root.activeInHierarchy ? s.popPanel.tips.text : "-";
        // Mode comes from whether the TexUI root is active. Scene leaves it off, so a fresh run
        // prints preview.
        return $"[part={s.modelGenerater.part} garment={s.modelGenerater.clothes} mode={(s.texUI.activeSelf ? "edit" : "preview")}" +
               $" selected={(part == null ? "-" : part.name)} tip={tip} pop={pop}]";
    }
}
