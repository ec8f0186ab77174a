/*
 * Flies a UI element across the screen along a parabola and restarts from a random side every 25
 * seconds. RandomPosition picks a direction, mirrors the sprite with a 180-degree Y rotation for
 * one side, and places it at x = ±350 with a random height between 125 and 250. Update moves x
 * toward the opposite side at 60 units per second and sets y by constant deceleration.
 */
using UnityEngine;
using System;

public class SantaAnim : MonoBehaviour {
    public Animator animator;
    public RectTransform rect;
    int positionX = 350;
    int positionY = 500;
    Vector2 endPosition;
    Vector2 startPosition;
    int direction;
    float v0 = 40f;
    float a = -3.5f;
    float startTime;

	// Use this for initialization
	void Start () {
        RandomPosition();
	}

    void RandomPosition()
    {
        startTime = Time.time;
        Quaternion tmp = rect.transform.localRotation;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            direction = 1;
            tmp.eulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            direction = -1;
            tmp.eulerAngles = Vector3.zero;
        }
        rect.transform.localRotation = tmp;
        startPosition = new Vector2(positionX * direction, UnityEngine.Random.Range(positionY / 2f, positionY / 4f));
        endPosition = new Vector2(positionX * direction * -1, 0);
        rect.anchoredPosition = startPosition;
    }

	// Update is called once per frame
	void Update () {
        float currentTime = Time.time - startTime;

        if(currentTime > 25)
        {
            RandomPosition();
            return;
        }
        else if (direction == 0)
            return;

        // Stops moving once past the far edge; the 25-second restart still applies.
        if (rect.anchoredPosition.x > endPosition.x && direction == -1 || rect.anchoredPosition.x < endPosition.x && direction == 1)
        {
            return;
        }
        rect.anchoredPosition -= Vector2.right * direction *  Time.deltaTime * 60;
        Vector2 tmp = rect.anchoredPosition;
        // y = startY + 40t - 1.75t². It peaks near t = 11.4 s, about 229 units above the start.
        tmp.y = v0 * (currentTime) + 0.5f * a * (currentTime) * (currentTime) + startPosition.y;
        rect.anchoredPosition = tmp;
    }
}
