using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene with the game's statics cleared, built with the
/// example's scene builders and run by the stand-in's frame loop.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        FrameLoop.Clear();
        Input.Clear();
        Time.timeScale = 1;
        Random.InitState(7);
        foreach (var type in new[] { typeof(GameSettings), typeof(StaticPlayerStats), typeof(StaticSpeechScript) })
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public))
                f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            FrameLoop.Run(0.02f);
    }

    /// <summary>Down for one frame, then released for one.</summary>
    protected static void Press(string button)
    {
        Input.SetButton(button, true);
        Frames(1);
        Input.SetButton(button, false);
        Frames(1);
    }

    protected static T Get<T>(object o, string field)
        => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    protected static MovementScript.States State(MovementScript p) => Get<MovementScript.States>(p, "characterState");

    protected static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name + "(Clone)");

    /// <summary>The player standing on a floor, after its first frames.</summary>
    protected static MovementScript PlayerOnFloor(float x = 0, float y = 0)
    {
        Scenes.Settings();
        Scenes.Floor(0, 0, 1000, 500);
        MovementScript p = Scenes.Player(x, y);
        Frames(3);
        return p;
    }
}
