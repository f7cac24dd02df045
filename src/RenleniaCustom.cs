using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class RenleniaCustom
{
    /// <summary>
    /// The index after index in the pool, back to 0 after the last.
    /// </summary>
    public static int NextToIndex<T>(List<T> pool, int index)
    {
        return (index + 1) % pool.Count;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void Set2DPositionY(this Transform transform, float y)
    {
        transform.SetPositionY(y);
    }

    public static Transformation GetLocalTransformation(this Transform transform)
    {
        return new Transformation
        {
            localPosition = transform.localPosition,
            localRotation = transform.localRotation,
            localScale = transform.localScale
        };
    }
}

/// <summary>
/// A range of floats; Verified gives the same range with its ends in order.
/// </summary>
[Serializable]
public struct ClampedFloat
{
    public float Min;
    public float Max;

    public ClampedFloat(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public ClampedFloat Verified => new ClampedFloat(Math.Min(Min, Max), Math.Max(Min, Max));
}

/// <summary>
/// A transform's local pose, recorded so it can be compared or restored.
/// </summary>
public struct Transformation
{
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;
}
