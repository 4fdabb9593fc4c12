/*
 * Paints the level progress points for a position. Points before it show won, the point at it
 * shows current and later points show next. Index 5 always shows the boss sprite unless it has
 * already been passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LevelBar : MonoBehaviour
{
    [Header("Points")]
    [SerializeField] private List<GameObject> points = new List<GameObject>();

    [Header("Sprites")]
    [SerializeField] private Sprite winLevel;
    [SerializeField] private Sprite currentLevel;
    [SerializeField] private Sprite nextLevel;
    [SerializeField] private Sprite bossLevel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Sets level bar at the main screen
    public void SetCurrentPoint(int position)
    {
        for (int i = 0; i < points.Count; i++)
        {
            if (i < position)
            {
                points[i].GetComponent<Image>().sprite = winLevel;
            }
            else
            {
                // Example with six points and position 2: points 0 and 1 won, 2 current, 3 and 4
                // next, 5 boss; with position 6 all six show won.
                if(i == position && i != 5)
                {
                    points[i].GetComponent<Image>().sprite = currentLevel;
                }
                else if(i > position && i != 5)
                {
                    points[i].GetComponent<Image>().sprite = nextLevel;
                }
                else if(i == 5)
                {
                    points[i].GetComponent<Image>().sprite = bossLevel;
                }

            }
        }
    }
}
