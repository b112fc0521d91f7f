using UnityEngine;

public class Tienda : MonoBehaviour
{
    //Numero de bolas de la tienda (las que hay en Resources/PreciosBolas.xml)
    public static int texturasTotales = 3;

    //Precios de la bola que falta por comprar
    public static PreciosBola precio;
}
