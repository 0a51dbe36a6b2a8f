/*
 * Orders ComponentMemberList objects by their name, keeping both operands in static fields shared
 * by every comparer.
 */
using UnityEngine;
using System.Collections;

public class ComponentMemberListComparer : System.Collections.IComparer
{
	private static ComponentMemberList l1;
	private static ComponentMemberList l2;

	int IComparer.Compare(System.Object a, System.Object b)
	{
	    l1 = (ComponentMemberList) a;
	    l2 = (ComponentMemberList) b;
	    return l1.name.CompareTo(l2.name);
	}
}
