using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Starts the stand-in servers and the game at its splash scene, then reads the player's commands
    /// from standard input, one a line, and prints what each answers.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (Environment.GetEnvironmentVariable("GAME_BACKEND_URL") == null)
            {
                var (backend, database) = Stubs.Server.Servers.Start(8701, 8702);
                Environment.SetEnvironmentVariable("GAME_BACKEND_URL", backend);
                Environment.SetEnvironmentVariable("GAME_DATABASE_URL", database);
            }
            Engine.Reset();
            Host.RegisterScenes();
            SceneManager.LoadScene(args.Length > 0 ? args[0] : "Splash");
            Engine.Step();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    string answer = Host.Execute(line);
                    Console.WriteLine(answer.Length > 0 ? answer : "ok");
                }
                catch (Exception error)
                {
                    Console.WriteLine("error: " + (error.InnerException ?? error).Message);
                }
            }
            Host.Execute("quit");
            Stubs.Server.Servers.Stop();
        }
    }
}
