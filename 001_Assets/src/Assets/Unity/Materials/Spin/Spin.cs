/*
 * Rotates the object by rotationsPerSecond full turns each second, through the Rigidbody in
 * FixedUpdate when one exists and through the transform in Update otherwise.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);
    Rigidbody mRb;
    Transform mTrans;

    void Start()
    {
        mTrans = transform;
        mRb = GetComponent<Rigidbody>();
    }

    void Update() { if (mRb == null) ApplyDelta(Time.deltaTime); }
    void FixedUpdate() { if (mRb != null) ApplyDelta(Time.deltaTime); }

    public void ApplyDelta(float delta)
    {
        delta *= 360f;
        // Turns times 360 give degrees: 0.1 turns per second over a 0.02 second step rotates 0.72
        // degrees.
        Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

        if (mRb == null)
        {
            mTrans.rotation = mTrans.rotation * rot;
        }
        else
        {
            mRb.MoveRotation(mRb.rotation * rot);
        }
    }
}
