/*
 * Base class for the xunit tests. Each test object sends console output to a buffer and resets the
 * engine before the test body runs, and it restores the console on Dispose. Its helpers find
 * active objects and fail the test if one is missing, run frames until a condition holds or a time
 * limit passes, read non-public fields, and compare values within a tolerance.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine and reads the log from the console.</summary>
public abstract class EngineTest : IDisposable
{
    readonly StringWriter m_Log = new StringWriter();
    /// <summary>
    /// This writer is captured before the constructor calls SetOut, so Dispose puts back the writer
    /// that was in place.
    /// </summary>
    readonly TextWriter m_Out = Console.Out;

    protected EngineTest()
    {
        Console.SetOut(m_Log);
        Engine.Reset(Path.Combine(Host.Root(), "src"));
    }

    public void Dispose() { Console.SetOut(m_Out); }

    protected string Log { get { return m_Log.ToString(); } }

    protected static string Samples(string name) { return Path.Combine(Host.Root(), "samples", name); }

    /// <summary>A copy of a sample folder that a test may break.</summary>
    protected static string CopyOfSamples(string name)
    {
        // Each call makes a new temp folder and copies every file under its relative path. Each
        // subfolder is created first because File.Copy does not create folders.
        string copy = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(Samples(name), "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(Samples(name), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    protected static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no active object " + path);
        return go;
    }

    protected static T Find<T>(string path) { return Find(path).GetComponent<T>(); }

    protected static void Click(string path) { Engine.Click(Find(path)); }

    /// <summary>A non-public field, for state the program keeps to itself.</summary>
    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            // DeclaredOnly together with the walk up BaseType finds private fields that base
            // classes declare, which a lookup on the derived type alone would miss.
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected.ToString("F3") + " got " + actual.ToString("F3"));
    }

    protected static void Near(float expected, float actual, float tolerance = 1e-3f)
    {
        Assert.True(Math.Abs(expected - actual) < tolerance, "expected " + expected + " got " + actual);
    }

    /// <summary>Runs frames until the condition holds (at most <paramref name="seconds"/>).</summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 10f)
    {
        // The condition is checked before each frame, so one that already holds runs no frames. t
        // grows by FrameTime per frame, so the assertion fails after about seconds / FrameTime
        // frames.
        for (float t = 0; !condition(); t += Engine.FrameTime)
        {
            Assert.True(t < seconds, "condition not met in " + seconds + " s");
            Engine.Frame();
        }
    }

    protected static string ClipName(string path)
    {
        // Takes the first clip on layer 0, so an empty clip list makes the [0] index throw.
        return Find<Animator>(path).GetCurrentAnimatorClipInfo(0)[0].clip.name;
    }
}
