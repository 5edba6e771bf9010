/*
 * Drives the scripts from a console. It registers both scenes, loads scene 0 and runs one frame so
 * that scene's scripts have had Awake and Start, then reads one command per line until input ends.
 * "wait" runs frames through Host.Run, "show" prints what each active object displays, and any
 * other line goes to Call, which sends one method to a component and then runs a single frame.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the engine's part: loads the menu, runs frames and reads commands from standard input.
Scenes.Register();
Host.Load(0);
Host.Frame();
Console.WriteLine("Commands: OBJECT METHOD [ARG], wait SECONDS, show");

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    if (words[0] == "wait" && words.Length == 2)
        Host.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
    else if (words[0] == "show")
        Show();
    else
        Call(words);
}

// An object's name may hold spaces, so the longest leading words that name an active object win.
static void Call(string[] words)
{
    // k runs from 1 to one less than the word count, so a word is always left for the method name.
    // The largest k that names an active object wins, and 0 means none did. For "Music Toggle
    // Foo", k=2 matches, so the method word is "Foo".
    int n = Enumerable.Range(1, words.Length - 1).LastOrDefault(k => GameObject.Find(string.Join(' ', words[..k])) != null);
    if (n == 0)
    {
        Console.WriteLine("No active object " + words[0]);
        return;
    }
    var target = GameObject.Find(string.Join(' ', words[..n]));
    var arg = string.Join(' ', words[(n + 1)..]);
    var component = target.Components.FirstOrDefault(c => c.GetType().GetMethod(words[n], Host.Any) != null);
    if (component == null)
    {
        Console.WriteLine(target.name + " has no method " + words[n]);
        return;
    }
    var parameters = component.GetType().GetMethod(words[n], Host.Any).GetParameters();
    object[] args;
    try
    {
        // Every parameter gets the same argument string converted to its type. A method without
        // parameters gets an empty array, and any argument is ignored.
        args = parameters.Select(p => Convert(arg, p.ParameterType)).ToArray();
    }
    catch (Exception e) when (e is FormatException || e is InvalidCastException)
    {
        Console.WriteLine("Bad argument for " + words[n] + ": " + arg);
        return;
    }
    var result = Host.Send(component, words[n], args);
    if (result != null)
        Console.WriteLine(result);
    Host.Frame();
}

static object Convert(string arg, Type type)
{
    if (type == typeof(Collider))
        return GameObject.Find(arg)?.GetComponent<Collider>();
    if (type == typeof(Collision))
        return new Collision { gameObject = GameObject.Find(arg) };
    return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
}

static void Show()
{
    foreach (var o in Host.Objects.Where(o => o.activeInHierarchy))
    {
        var shows = string.Join(", ", o.Components.Select(c => c.Shows).Where(s => !string.IsNullOrEmpty(s)));
        Console.WriteLine(o.name + (shows == "" ? "" : ": " + shows));
    }
    Console.WriteLine("skybox: " + RenderSettings.skybox + "; timeScale: " + Time.timeScale);
    if (Vectrosity.VectorLine.drawn != null)
        Console.WriteLine("line: " + Vectrosity.VectorLine.drawn);
}
