/*
 * Moves a UI deer right between fixed x stops. It walks to a random middle stop and plays Eat for
 * 6 to 11 seconds. It then walks past the last stop, wraps to the first and repeats.
 */
using UnityEngine;

public class DeerAnim : MonoBehaviour {

    public Animator animator;
    public RectTransform rect;
    int[] positions;
    int nextPosition;

    float eatTime;

    public UnityEngine.UI.Image sr;

    int direction = 1;

	// Use this for initialization
	void Start () {

        positions = new int[] { -50, 70, 292, 426, 536 };
        // Integer Random.Range excludes the maximum, so the target is index 1 or 2, which is x 70
        // or 292.
        Walk(Random.Range(1, positions.Length - 2));
	}

    void Update()
    {
        if (rect.anchoredPosition.x > positions[positions.Length-1])
        {
            Vector2 pos = rect.anchoredPosition;
            pos.x = positions[0];
            rect.anchoredPosition = pos;
            
            Walk(Random.Range(1, positions.Length - 2));
        }
        else if (rect.anchoredPosition.x < positions[nextPosition])
        {
            rect.anchoredPosition += Vector2.right * Time.deltaTime * 40;
        }
        else if (eatTime == 0)
        {
            eatTime = Time.time + Random.Range(6,12);
            animator.Play("Eat");
            
        }
        else if (eatTime < Time.time)
        {
            eatTime = 0;
            Walk(positions.Length - 1);
            
            animator.StopPlayback();
        }
        
    }

    public void Walk(int i)
    {
        nextPosition = i;
        animator.Play("Walk");
    }
}
