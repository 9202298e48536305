/*
 * Defines a Save method that takes a name and has an empty body.
 */
using UnityEngine;

public class Saver {
    public void Save(string name)
    {
    }

   
}
