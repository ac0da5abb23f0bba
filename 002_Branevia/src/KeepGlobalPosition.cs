/*
 * Each Update checks three flags in order. ResetNow restores the local position from Awake,
 * CaptureGlobalPosNow stores the world position once and clears itself, and KeepPositionNow pins
 * the world position to that capture, which is Vector3.zero if none was made.
 */
using UnityEngine;

public class KeepGlobalPosition : MonoBehaviour
{
	public bool ResetNow;
	public bool KeepPositionNow;
	public bool CaptureGlobalPosNow;

    Vector3 ReferencePosition;
	Vector3 ReferenceLocalPos;
	
	void DoReset()
	{
        transform.localPosition = ReferenceLocalPos;
	}

	void Awake()
	{
		ReferenceLocalPos = transform.localPosition;
	}

    public void CaptureGlobalPosition()
    {
        ReferencePosition = transform.position;
    }

	void Update()
	{
		if (ResetNow)
		{
			DoReset();
		}

        if (CaptureGlobalPosNow)
        {
            CaptureGlobalPosition();
            CaptureGlobalPosNow = false;
        }

        if (KeepPositionNow)
        {
            transform.position = ReferencePosition;
        }
	}
}
