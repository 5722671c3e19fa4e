/*
 * Holds one finished gesture: its type, the press duration and the screen offset from press to
 * release, all set once by the constructor.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


    public class Gesture
    {
        public GestureType Type { get; private set; }

        public TimeSpan InputTime { get; private set; }

        public Vector2 Delta { get; private set; }
        
        public Gesture(GestureType type, TimeSpan inputTime, Vector2 delta)
        {
            Type = type;
            InputTime = inputTime;
            Delta = delta;
        }
    }
