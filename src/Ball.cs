/*
 * Scores a landing each time the ball's trigger touches a block while the game runs and the
 * physics jump check passes. A signed streak counter holds consecutive perfect landings as
 * positive and imperfect ones as negative. That counter drives block movement, resizing and which
 * impact sound plays through the spawner and sound manager.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Physics2 ph;
    public MeshRenderer mr;

    #region DETECT_COLLISION

    int perfectCount;

    public static Ball b;
    private void Awake()
    {
        b = this;

        mr.material = Util.GetBallMaterial();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (GameController.controller.game)
        {
            if (col.CompareTag(GAMETAG.Block.ToString()) && ph.Jump())
            {
                // Aligns the ball to the hit block's z at a fixed height of 0.2 before the perfect
                // test, which compares only x distance.
                transform.position = new Vector3(transform.position.x, 0.2f, col.gameObject.transform.position.z);

                bool perfect = false;

                if (Mathf.Abs(b.transform.position.x - col.transform.position.x) <= RemoteVariables.Block_PerfectSize)
                {
                    perfect = true;
                }

                // The streak sign flips on a change: a miss after perfects restarts at -1 and a
                // perfect after misses restarts at 1. For example, 2 followed by a miss gives -1.
                if (!perfect)
                {
                    if (perfectCount <= 0)
                        perfectCount--;
                    else
                        perfectCount = -1;
                }
                else
                {
                    if (perfectCount >= 0)
                        perfectCount++;
                    else
                        perfectCount = 1;
                }

                GameController.controller.score++;
                TopBar.instance.UpdateScore(GameController.controller.score);


                if (Spawner.s.spawnCount == RemoteVariables.UpSpeedScore)
                    ph.UpSpeed();

                Spawner.s.MoveBlock(perfectCount);

                if (perfectCount >= RemoteVariables.Block_PerfectTrigger)
                {
                    Spawner.s.ChangeBlockSize(perfectCount);
                    SoundManager.instance.PlayImpactExtend();
                }
                else
                    SoundManager.instance.PlayImpact();

                // With BadTrigger 3, the third imperfect landing in a row makes the streak -3,
                // which resizes the block and then clears the streak.
                if ((perfectCount * -1) == RemoteVariables.Block_BadTrigger)
                {
                    Spawner.s.ChangeBlockSize(perfectCount);
                    perfectCount = 0;

                }
            }
        }
    }

    public void Reset()
    {
        perfectCount = 0;
    }
    #endregion
}
