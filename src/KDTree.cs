/*
 * Finds the water drops within a squared radius of an integer point by building a two-dimensional
 * k-d tree over the given drops on every call, then searching it. Two copies of the input are
 * sorted, one by x and one by y. BuildTreeX and BuildTreeY recurse in turn; each takes the median
 * of its own sorted slice as the node and reorders the other array's slice so both slices still
 * hold the same drops. The query then prunes subtrees whose splitting line lies at least the
 * radius away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KDTree : MonoBehaviour {

	/// <summary>
	/// Rebuilt by each public RangeQuery call, so it reflects drop positions at that moment only.
	/// </summary>
	TreeNode root;
	XComparator xCompare = new XComparator();
	YComparator yCompare = new YComparator();
	
	public List<WaterDropBehavior> RangeQuery(WaterDropBehavior[] particles, int pointX, int pointY, double sqrRad){
		WaterDropBehavior[] sortedByX = (WaterDropBehavior[]) particles.Clone();
		WaterDropBehavior[] sortedByY = (WaterDropBehavior[]) particles.Clone();
		WaterDropBehavior[] temp = new WaterDropBehavior[particles.Length];
		Array.Sort(sortedByX, xCompare);
		Array.Sort(sortedByY, yCompare);

		root = BuildTreeX(sortedByX, sortedByY, 0, particles.Length);

		return RangeQuery(new Point(pointX, pointY), sqrRad, root);
	}

	/// <summary>
	/// Compares squared distances against sqrRad, so no square root is taken.
	/// </summary>
	List<WaterDropBehavior> RangeQuery(Point p, double sqrRad, TreeNode n){
		List<WaterDropBehavior> res = new List<WaterDropBehavior>();
		if (n == null) {
			return res;
		}

		double dist = Math.Pow(p.x - n.p.transform.position.x, 2) + Math.Pow(p.y - n.p.transform.position.y, 2);
		// A node inside the circle is kept, and both of its children are searched.
		if (dist <= sqrRad) {
			res.Add(n.p);
			res.AddRange(RangeQuery(p, sqrRad, n.left));
			res.AddRange(RangeQuery(p, sqrRad, n.right));
			return res;
		}

		// If the squared gap along this node's axis is below sqrRad, the circle crosses the split
		// and both sides are searched. For example, point x 0, node x 1 and sqrRad 4 give 1 < 4.
		if ((n.type == 0 && Math.Pow((p.x - n.p.transform.position.x), 2) < sqrRad)
			|| (n.type == 1 && Math.Pow((p.y - n.p.transform.position.y), 2) < sqrRad)) {
			res.AddRange(RangeQuery(p, sqrRad, n.left));
			res.AddRange(RangeQuery(p, sqrRad, n.right));
			return res;
		}

		// Otherwise only the side containing the point can hold matches. For example, x 0 against
		// a node at x 3 with sqrRad 4 gives 9, so only the left subtree is searched.
		if ((n.type == 0 && p.x < n.p.transform.position.x)
			|| (n.type == 1 && p.y < n.p.transform.position.y)) {
			res = RangeQuery(p, sqrRad, n.left);
		}
		else {
			res = RangeQuery(p, sqrRad, n.right);
		}
		return res;
	}

	void swap(ref WaterDropBehavior[] array, int i1, int i2){
		WaterDropBehavior temp = array[i1];
		array[i1] = array[i2];
		array[i2] = temp;
	}

	TreeNode BuildTreeX(WaterDropBehavior[] sortedByX, WaterDropBehavior[] sortedByY, int start, int end){
		if (start >= end) {
			return null;
		}

		// For start 0 and end 5, mid is 2. Drops 0 and 1 in x order go left, drop 2 becomes the
		// node, and drops 3 and 4 go right.
		int mid = (start + end) / 2;

		TreeNode node = new TreeNode(sortedByX[mid], 0);
		WaterDropBehavior[] temp = new WaterDropBehavior[end - start];
		int ti = 0;
		HashSet<WaterDropBehavior> leftSet = new HashSet<WaterDropBehavior>();
		for (int i = start; i < mid; i++) {
			leftSet.Add(sortedByX[i]);
		}

		// Rebuilds the y-ordered slice as the left drops, then the median, then the rest, each
		// group keeping y order. The median therefore lands at index mid, and the child calls see
		// matching slices in both arrays.
		for (int i = start; i < end; i++) {
			if (leftSet.Contains(sortedByY[i])) {
				temp[ti++] = sortedByY[i];
			}
		}
		temp[ti++] = sortedByX[mid];
		for (int i = start; i < end; i++) {
			// ReferenceEquals keeps the median out of the right group so it is placed only once.
			if (!leftSet.Contains(sortedByY[i]) && !ReferenceEquals(sortedByY[i], sortedByX[mid])) {
				temp[ti++] = sortedByY[i];
			}
		}
		int li = start;

		for (int i = 0; i < temp.Length; i++) {
			sortedByY[li++] = temp[i];
		}

		node.left = BuildTreeY(sortedByX, sortedByY, start, mid);
		node.right = BuildTreeY(sortedByX, sortedByY, mid+1, end);

		return node;
	}

	public TreeNode BuildTreeY(WaterDropBehavior[] sortedByX, WaterDropBehavior[] sortedByY, int start, int end){
		if (start >= end) {
			return null;
		}
		int mid = (start + end) / 2;

		// type 1 marks a split on y, taken at the median of the y-ordered slice.
		TreeNode node = new TreeNode(sortedByY[mid], 1);
		WaterDropBehavior[] temp = new WaterDropBehavior[end - start];
		int ti = 0;
		HashSet<WaterDropBehavior> leftSet = new HashSet<WaterDropBehavior>();
		for (int i = start; i < mid; i++) {
			leftSet.Add(sortedByY[i]);
		}

		for (int i = start; i < end; i++) {
			if (leftSet.Contains(sortedByX[i])) {
				temp[ti++] = sortedByX[i];
			}
		}
		temp[ti++] = sortedByY[mid];
		for (int i = start; i < end; i++) {
			if (!leftSet.Contains(sortedByX[i]) && !ReferenceEquals(sortedByX[i], sortedByY[mid])) {
				temp[ti++] = sortedByX[i];
			}
		}

		for (int i = 0; i < temp.Length; i++) {
			sortedByX[start + i] = temp[i];
		}

		node.left = BuildTreeX(sortedByX, sortedByY, start, mid);
		node.right = BuildTreeX(sortedByX, sortedByY, mid+1, end);

		return node;
	}

    public class TreeNode {
    	public WaterDropBehavior p;
    	/// <summary>
    	/// 0 means a split on x and 1 a split on y; RangeQuery reads this value to pick the axis.
    	/// </summary>
    	public int type;
    	public TreeNode left;
    	public TreeNode right;
    	public TreeNode(WaterDropBehavior p, int type){
    		this.p = p;
    		this.type = type;
    	}
    }

	private class Point{
		public int x;
		public int y;
		public Point(int x, int y ){
			this.x = x;
			this.y = y;
		}
	}

	private interface IComparer{
		int Compare();
	} 

	private class XComparator: IComparer<WaterDropBehavior>{
		/// <summary>
		/// Orders drops by world x. Equal x returns 0, and Array.Sort gives no fixed order among
		/// ties.
		/// </summary>
		public int Compare(WaterDropBehavior p1, WaterDropBehavior p2){
			if(p1.transform.position.x < p2.transform.position.x){
				return -1;
			}
			if(p1.transform.position.x > p2.transform.position.x){
				return 1;
			}
			return 0;
		}
	}

	private class YComparator: IComparer<WaterDropBehavior>{
		public int Compare(WaterDropBehavior p1, WaterDropBehavior p2){
			if(p1.transform.position.y < p2.transform.position.y){
				return -1;
			}
			if(p1.transform.position.y > p2.transform.position.y){
				return 1;
			}
			return 0;
		}
	}
}
