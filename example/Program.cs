// The host: builds level 1, then plays it from typed commands, one a line, printing the screen.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Nivel1.Construir();
Engine.Frame();
Console.Write(Nivel1.Pantalla());
string linea;
while (SceneManager.requestedScene == null && (linea = Console.ReadLine()) != null)
{
    bool hecho;
    try
    {
        hecho = Nivel1.Comando(linea);
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        hecho = false;
    }
    if (!hecho)
        Console.WriteLine("? wait S | key W|S|UpArrow|DownArrow | click X Y | touch X Y | press NAME");
    else if (SceneManager.requestedScene != null)
        Console.WriteLine("scene " + SceneManager.requestedScene);
    else
        Console.Write(Nivel1.Pantalla());
}
