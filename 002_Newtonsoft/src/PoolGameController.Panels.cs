// The parts of PoolGameController that open GameOverScript and ReplaceCueScript; this file compiles once they do.
using UnityEngine;

public partial class PoolGameController
{
    public GameObject ReplaceCue;

    partial void ShowWinner(BasePlayer winner)
    {
        GameOverScript.Instance.GameOver(winner.name);
    }

    /// <summary>The table's cue button opens the cue list, where a cue is bought, taken or repaired; play waits meanwhile.</summary>
    public void OnClick(string btnName)
    {
        if (btnName == "btn_cue")
        {
            Global.Pause = true;
            Instantiate(ReplaceCue).GetComponent<ReplaceCueScript>().Open();
        }
    }
}
