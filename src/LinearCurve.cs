/*
 * Piecewise-linear mapping from an input to a value through nodes, which must be ordered by
 * increasing input. Inputs below the first node or above the last take that node's value.
 */
using System;
using UnityEngine;

[Serializable]
public class LinearCurve
{
    [Serializable]
    public struct Node
    {
        public float input;
        public float value;
    }

    public Node[] nodes = new Node[]
    {
        new Node(){input = 0, value = 0},
        new Node(){input = 1, value = 1},
    };

    public float Sample(float input)
    {
        // Needs at least one node; both ends start at the first so that a single node or a low
        // input returns its value.
        Node start = nodes[0];
        Node end = nodes[0];

        foreach (var node in nodes)
        {
            start = end;
            end = node;
            // Stops at the first node beyond the input, leaving start at the node before it; with
            // nodes (0,0) and (1,1), an input of 0.25 stops with start at the first node and end
            // at the second.
            if (end.input > input)
            {
                break;
            }
        }

        if (end.input < input)
        {
            return end.value;
        }

        if (start.input > input)
        {
            return start.value;
        }

        // Here start.input ≤ input ≤ end.input, so the interpolation stays inside the segment; the
        // example gives 0.25.
        return Mathf.Lerp(start.value, end.value, Mathf.InverseLerp(start.input, end.input, input));
    }
}
