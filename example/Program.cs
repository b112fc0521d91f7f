// The host's command loop: a command a line on standard input (see the README); an optional seed for the lanes.
using System;
using UnityEngine;

if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
Anfitrion.Iniciar();
Console.WriteLine(Anfitrion.Estado());
string linea;
while ((linea = Console.ReadLine()) != null)
{
    var partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (partes.Length == 0 || partes[0].StartsWith('#'))
    {
        continue;
    }
    Console.WriteLine("> " + linea);
    // Only a line of exactly two words picks a command; any other word count switches on the empty
    // string, so it lands in default, as does a case whose when-parse fails.
    switch (partes.Length == 2 ? partes[0] : "")
    {
        case "pulsar": Anfitrion.Pulsar(partes[1]); break;
        case "tecla" when Enum.TryParse(partes[1], out KeyCode tecla): Anfitrion.Tecla(tecla); break;
        case "tocar" when float.TryParse(partes[1], out float x): Anfitrion.Tocar(x); break;
        case "esperar" when int.TryParse(partes[1], out int n): Anfitrion.Esperar(n); break;
        // The continue skips the state print at the end of the loop, so a new state follows only
        // an accepted command.
        default: Console.WriteLine("Ordenes: pulsar NOMBRE | tecla LeftArrow|RightArrow|Space | tocar X | esperar N"); continue;
    }
    Console.WriteLine(Anfitrion.Estado());
}
