/*
 * On Start, scales the EventSystem's pixel drag threshold to screen density.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragCorrector : MonoBehaviour {

    public int baseTH = 6;
    public int basePPI = 210;
    public int dragTH;

    void Start () 
    {
        // Example: 420 dpi gives 6*420/210 = 12 pixels. The integer math truncates, and a dpi of 0
        // gives 0.
        dragTH = baseTH * (int)Screen.dpi / basePPI;
        EventSystem es = GetComponent<EventSystem>();
        if(es)
        {
            es.pixelDragThreshold = dragTH;
        }    
    }
}
