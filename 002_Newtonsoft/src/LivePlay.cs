/*
 * Describes recorded table states: Frames holds numbered Frame snapshots, each listing balls by
 * number with position and rotation, and the constructors start the lists empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class BallData
{

    public Vector3 Position;
    public Vector3 Rotation;

    public int No;
}

public class Frame
{
    public int id;
    public List<BallData> Balls;
    public Frame()
    {
        Balls = new List<BallData>();
    }
}

public class Frames
{
    public int id;
    public List<Frame> Frame;
    public Frames()
    {
        Frame = new List<Frame>();
    }

}
