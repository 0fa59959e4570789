// The start: does the outer app's part for one courseware and nothing more. It loads the
// courseware's scene document from this folder, hands the courseware its sample folders as
// file:// URLs, runs frames, then reads "wait <seconds>" and "click <object name>" lines.
using System;
using System.IO;
using UnityEngine;

public static class Host
{
    /// <summary>The checkout: the folder that holds src/ and example/.</summary>
    public static string Root()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "src")) || !Directory.Exists(Path.Combine(dir, "example")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static string Url(string folder) { return "file://" + Path.GetFullPath(folder).TrimEnd('/'); }

    /// <summary>Loads the scene of "pml" or "custom" and starts the courseware on the samples.</summary>
    public static void Start(string courseware, string samples)
    {
        string root = Root();
        Engine.Reset(Path.Combine(root, "src"));
        Engine.LoadScene(Path.Combine(root, "example", courseware + ".scene.json"));
        if (courseware == "pml")
        {
            GameGlobal.m_NewCourseWareControl.courseWareMode = NewCourseWareModes.KeJian_PML;
            NewKeJian.Manager.GameManager._Instance.Init_UI();
            NewKeJian.Manager.GameManager._Instance.OnReceivePath(Url(samples), Url(samples));
        }
        else
        {
            CustomTemplet.GameManager._Instance.Init();
            CustomTemplet.GameManager._Instance.OnReceivePath(Url(samples), Url(samples) + "/", Url(Path.Combine(samples, "BornEffects")));
        }
    }

    public static int Main(string[] args)
    {
        if (args.Length != 2 || (args[0] != "pml" && args[0] != "custom"))
        {
            Console.WriteLine("usage: dotnet run --project example -- pml|custom <samples folder>");
            return 2;
        }
        Start(args[0], args[1]);
        Engine.Run(1f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            if (parts[0] == "wait" && parts.Length == 2)
                Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
            else if (parts[0] == "click" && parts.Length == 2)
            {
                GameObject target = GameObject.Find(parts[1]);
                if (target == null) Console.WriteLine("no active object named " + parts[1]);
                else Engine.Click(target);
            }
            else if (parts[0].Length > 0)
                Console.WriteLine("commands: wait <seconds> | click <object name or Root/Path>");
        }
        return 0;
    }
}
