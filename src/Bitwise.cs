using UnityEngine;

public static class Bitwise
{
    /// <summary>
    /// Check if the element contains any of the comparator.
    /// </summary>
    /// <param name="elementToCheck">The input.</param>
    /// <param name="comparator">The comparator. Use a negative number to stop the comparaison.</param>
    public static bool Contains(int elementToCheck, params int[] comparator)
    {
        if (comparator.Length == 0)
        {
            Debug.LogWarning("There should be at least one comparator!");
            return false;
        }

        foreach (int n in comparator)
        {
            if (n < 0)
                break;

            if ((n & elementToCheck) >= n)
                return true;
        }

        return false;
    }

    public static int Add(params int[] elements)
    {
        int result = 0;
        foreach (int n in elements)
        {
            result |= n;
        }

        return result;
    }

    public static int Substract(int original, params int[] elements)
    {
        int result = 0;
        foreach (int n in elements)
        {
            result |= n;
        }

        return original & ~result;
    }
}
