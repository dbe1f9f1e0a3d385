/*
 * Event data carrying one bool Result, which only the constructor can set.
 */
using System;

public class ADEventArgs : EventArgs 
{
    public ADEventArgs(bool result)
    {
        Result = result;
    }

    public bool Result { get; private set; }
}
