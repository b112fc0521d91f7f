using System.Xml.Linq;
using UnityEngine;

public class PreciosBola
{
    private XElement bola;

    //Carga los precios de la bola de Resources/PreciosBolas.xml
    public PreciosBola(string nombreBola)
    {
        TextAsset precios = Resources.Load("PreciosBolas") as TextAsset;
        bola = XElement.Parse(precios.text).Element(nombreBola);
    }

    //Devuelve el texto de la clave pedida (precioGold o precioPoints)
    public string getTextoTraducido(string clave)
    {
        return bola.Element(clave).Value;
    }
}
