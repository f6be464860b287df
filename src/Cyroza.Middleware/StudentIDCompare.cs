/*
 * Orders StudentInClass.StudentRow objects by ascending rosterPosition when sorting. Passing any
 * other object type makes the cast throw.
 */
using System;
using System.Collections;

namespace Cyroza.Middleware
{
	public class StudentIDCompare: IComparer
	{
		public StudentIDCompare()
		{
		}
		public int Compare(object obj1, object obj2)
		{
			StudentInClass.StudentRow sp1 = (StudentInClass.StudentRow)obj1;
			StudentInClass.StudentRow sp2 = (StudentInClass.StudentRow)obj2;

			return sp1.rosterPosition.CompareTo( sp2.rosterPosition );
		}
	}
}
