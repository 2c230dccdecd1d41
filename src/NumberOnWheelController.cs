/*
 * Lays out a ring of numbers around a wheel and tracks which one is selected. Start places numbers
 * 1..itemNum evenly on a circle. RotateWheel steps the selection and animates the wheel with
 * iTween, calling UpdateNumberPosition on each animation update. The selected value is written to
 * CurrentLevel.wheelNum.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberOnWheelController : MonoBehaviour {
	
    public string wheelType = "left";
    public GameObject numberPrefab;
    public int itemNum;

    public List<Number> numbers;

    private float wheelAngleOffset;
    private int wheelAngleSign;

    private Vector3 origin;
    public float radius;

    private int rotateNum;
    private int targetNum;
    public int TargetNum
    {
        get
        {
            return targetNum;
        }
    }

	// Use this for initialization
	void Start () {
        numbers = new List<Number>();
        origin = transform.position;
	    
	    // Left wheels start at angle 0 and run counterclockwise; right wheels start at 90 degrees
	    // and run clockwise.
	    if (wheelType == "left")
	    {
	        wheelAngleOffset = 0.0F;
	        wheelAngleSign = 1;
	    }
	    else if (wheelType == "right")
	    {
            wheelAngleOffset = 90 * Mathf.Deg2Rad;
	        wheelAngleSign = -1;
	    }

        for(int i=0 ; i<itemNum ; i++)
		{
            float ang = ((float)wheelAngleSign * (float)i / (float)itemNum) * 2 * Mathf.PI + wheelAngleOffset;

            GameObject number = (GameObject)Instantiate(numberPrefab, origin + new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0) * radius, Quaternion.identity);
			number.name = gameObject.name + "_" + i + '1';
			
            Number num = number.GetComponent<Number>();

            num.SetNumber(i + 1);

            numbers.Add(num);

            targetNum = 1;
		}

        // With rotateNum still 0 this selects index 0, the number 1.
        targetNum = (int) Mathf.Repeat(-rotateNum*wheelAngleSign, itemNum);
        CurrentLevel.wheelNum = numbers[targetNum].number;
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void UpdateNumberPosition()
    {
        for (int i = 0; i < itemNum; ++i)
        {
            // The numbers are separate objects, so their positions are recomputed from the wheel's
            // z angle in radians instead of rotating with it.
            var wheelAngle = transform.rotation.eulerAngles.z;

            float ang = ((float)wheelAngleSign * (float)i / (float)itemNum) * 2 * Mathf.PI +
                        wheelAngleOffset + ((wheelAngle / 180) * Mathf.PI);
            numbers[i].gameObject.transform.position = origin +
                                                       new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0)*radius;
        }
    }

    public void RotateWheel(int num)
    {
        // Both indices stay in 0..itemNum-1. Example with 9 items: one step up on a left wheel
        // gives rotateNum 1 and targetNum 8 (number 9). On a right wheel rotateNum becomes 8 and
        // targetNum is also 8.
        rotateNum = (int)Mathf.Repeat(rotateNum + num * wheelAngleSign, itemNum);
        targetNum = (int)Mathf.Repeat(-rotateNum * wheelAngleSign, itemNum);
        CurrentLevel.wheelNum = numbers[targetNum].number;
        // wheelNum changes at once, before the half-second rotation animation ends.
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 0, (((float)rotateNum) / itemNum) * 360), "time", 0.5f, "onupdate", "UpdateNumberPosition"));
    }
	
    public int GetTargetNumber()
    {
        return numbers[targetNum].number;
    }
}
