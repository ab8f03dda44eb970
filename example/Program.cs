using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game scene. It reads commands from standard input,
/// one a line: a button's name clicks it (a number after the name picks the n-th visible one),
/// "wait S" runs S seconds of frames. Each command then runs one frame and prints the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        EngineHost.LoadScene(Scene.Build);
        EngineHost.Frame();
        Console.WriteLine(Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (words[0] == "wait")
            {
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else
            {
                Click(words[0], words.Length > 1 ? int.Parse(words[1]) : 1);
            }
            EngineHost.Frame();
            Console.WriteLine(Describe());
        }
    }

    /// <summary>
    /// Clicks the n-th visible button of that name, unless it is disabled.
    /// </summary>
    public static void Click(string name, int n = 1)
    {
        Button button = Visible<Button>().Where(b => b.name == name).Skip(n - 1).FirstOrDefault();
        if (button == null)
        {
            Console.WriteLine("No visible button " + name);
        }
        else if (!button.interactable)
        {
            Console.WriteLine(name + " is disabled");
        }
        else
        {
            button.onClick.Invoke();
        }
    }

    /// <summary>
    /// The screen: the visible panels, labels with text, images with a sprite and buttons.
    /// </summary>
    public static string Describe()
    {
        return "Panels: " + string.Join(", ", Scene.Panels.Where(p => p.activeInHierarchy).Select(p => p.name))
            + "\nLabels: " + string.Join(", ", Visible<Text>().Where(t => t.color.a > 0f && t.text != "").Select(t => t.name + " \"" + t.text + "\""))
            + "\nImages: " + string.Join(", ", Visible<Image>().Where(i => i.sprite != null).Select(i => i.name + " " + i.sprite.name))
            + "\nButtons: " + string.Join(", ", Visible<Button>().Select(b => b.interactable ? b.name : b.name + " (disabled)"));
    }

    // Active objects that are not scaled to zero, in scene order.
    private static IEnumerable<T> Visible<T>()
    {
        return Scene.Roots.SelectMany(r => Tree(r.transform)).Select(t => t.GetComponent<T>()).Where(c => c != null);
    }

    private static IEnumerable<Transform> Tree(Transform t)
    {
        if (!t.gameObject.activeInHierarchy || t.localScale.x == 0f)
        {
            return Enumerable.Empty<Transform>();
        }
        return new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));
    }
}
