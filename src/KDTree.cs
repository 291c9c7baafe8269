using System;
using UnityEngine;

/// <summary>
/// 三维 KD 树 over a fixed set of points (Team builds one over its targets' positions). The
/// answers are indices into the array given to MakeFromPoints.
/// </summary>
public class KDTree
{
    private class Node
    {
        public int index;       //该节点的点在 points 中的下标
        public int axis;        //0 x, 1 y, 2 z
        public Node left;       //该轴上较小的一边
        public Node right;
    }

    private Vector3[] points;
    private Node root;

    /// <summary>
    /// 构建 KD 树: each level splits at the median of the next axis (x, y, z in turn).
    /// </summary>
    public static KDTree MakeFromPoints(params Vector3[] points)
    {
        KDTree tree = new KDTree();
        tree.points = points ?? new Vector3[0];
        int[] indices = new int[tree.points.Length];
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }
        tree.root = tree.Build(indices, 0, indices.Length, 0);
        return tree;
    }

    private Node Build(int[] indices, int start, int end, int depth)
    {
        if (start >= end)
        {
            return null;
        }
        int axis = depth % 3;
        Array.Sort(indices, start, end - start, new AxisComparer(points, axis));
        int mid = (start + end) / 2;
        Node node = new Node();
        node.index = indices[mid];
        node.axis = axis;
        node.left = Build(indices, start, mid, depth + 1);
        node.right = Build(indices, mid + 1, end, depth + 1);
        return node;
    }

    /// <summary>
    /// 最近的点的下标, -1 when the tree is empty.
    /// </summary>
    public int FindNearest(Vector3 pos)
    {
        return FindNearestK(pos, 0);
    }

    /// <summary>
    /// 第 k 近的点的下标 (k = 0 the nearest, 1 the next, ...), -1 when there are not k + 1 points.
    /// </summary>
    public int FindNearestK(Vector3 pos, int k)
    {
        if (k < 0 || k >= points.Length)
        {
            return -1;
        }
        // 保存最近的 k+1 个点，按距离从近到远
        int[] best = new int[k + 1];
        float[] bestDist = new float[k + 1];
        int count = 0;
        Search(root, pos, best, bestDist, ref count);
        return best[k];
    }

    private void Search(Node node, Vector3 pos, int[] best, float[] bestDist, ref int count)
    {
        if (node == null)
        {
            return;
        }
        Vector3 p = points[node.index];
        float dist = (p - pos).sqrMagnitude;
        if (count < best.Length || dist < bestDist[count - 1])
        {
            // 插入排序，超出 k+1 个时挤掉最远的
            int i = (count < best.Length) ? count++ : count - 1;
            while (i > 0 && bestDist[i - 1] > dist)
            {
                best[i] = best[i - 1];
                bestDist[i] = bestDist[i - 1];
                i--;
            }
            best[i] = node.index;
            bestDist[i] = dist;
        }

        float diff = Axis(pos, node.axis) - Axis(p, node.axis);
        Node near = diff < 0 ? node.left : node.right;
        Node far = diff < 0 ? node.right : node.left;
        Search(near, pos, best, bestDist, ref count);
        // 另一边只有可能更近时才查找
        if (count < best.Length || diff * diff < bestDist[count - 1])
        {
            Search(far, pos, best, bestDist, ref count);
        }
    }

    private static float Axis(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
    }

    private class AxisComparer : System.Collections.Generic.IComparer<int>
    {
        private readonly Vector3[] points;
        private readonly int axis;

        public AxisComparer(Vector3[] points, int axis)
        {
            this.points = points;
            this.axis = axis;
        }

        public int Compare(int a, int b)
        {
            return Axis(points[a], axis).CompareTo(Axis(points[b], axis));
        }
    }
}
