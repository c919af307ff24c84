/*
 * Shows an integer from 0 to 99 with digit child objects: one digit uses the middle slot, and two
 * digits use the left and right slots. Negative values show 0, and values above 99 show 99.
 * ShowNext adds 1 to the last shown value.
 */
using UnityEngine;

public class Number : MonoBehaviour {

    public Transform left_num;

    public Transform middle_num;

    public Transform right_num;

    private int show_num = -10;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// For example, 47 shows Num4 on the left and Num7 on the right. A clamped value is stored as
    /// shown, so ShowNext continues from 0 or 99.
    /// </summary>
    public void ShowNum(int num)
    {
        if (num < 0)
        {
            ShowNum(0); 
        }
        else if (num < 10)
        {
            show_num = num;

            left_num.gameObject.SetActive(false);
            right_num.gameObject.SetActive(false);
            middle_num.gameObject.SetActive(true);
            Agent.ShowGameObject(middle_num, "Num" + num);

        }
        else if (num < 100)
        {
            show_num = num;

            middle_num.gameObject.SetActive(false);
            left_num.gameObject.SetActive(true);
            right_num.gameObject.SetActive(true);
            Agent.ShowGameObject(left_num, "Num" + num / 10);
            Agent.ShowGameObject(right_num, "Num" + num % 10);
        }
        else
        {
            ShowNum(99);
        }
    }


    public void ShowNext()
    {
        show_num++;
        ShowNum(show_num);
    }

}
