// Starts the game as the example does, on a fresh data folder, and runs typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Run
{
    public List<string> output = new List<string>();
    public string data;

    public Run(string dataFolder = null)
    {
        data = dataFolder ?? Path.Combine(Path.GetTempPath(), "ludo-test-" + Guid.NewGuid().ToString("N"));
        // The last test's objects go first, so what they print on going is not this run's output.
        Engine.reset();
        Engine.output = s => output.Add(s);
        UnityEngine.Random.InitState(1);
        Program.start(data);
    }

    public Run type(params string[] lines)
    {
        foreach (string line in lines) Program.run(line);
        return this;
    }

    public bool printed(string text) { return output.Any(l => l.Contains(text)); }

    public GameObject find(string name) { return Program.find(name); }

    public T get<T>(string name) { return find(name).GetComponent<T>(); }
}
