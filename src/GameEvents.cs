/*
 * Holds a single static EventHandler shared across the program.
 */
using UnityEngine;

public class GameEvents 
{
    public static System.EventHandler OnGameComplete;

   
}
