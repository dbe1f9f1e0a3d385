/*
 * Holds one snooker ball reference and nothing else.
 */
using UnityEngine;

public class AITree
{
    public SnookerBallController ball;
}
