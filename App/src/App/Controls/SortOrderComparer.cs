/*
 * Compares two objects without regard to case, in ascending order when built with
 * SortOrder.Ascending and in descending order for any other SortOrder value.
 */
using System;
using System.Collections;
using Gartavan.ImageKit.Web;
namespace App.Controls
{
	/// <summary>
	/// Case-insensitive comparer that sorts
	/// BASED ON Ascending or Descending OPTION.
	/// </summary>
	internal class SortOrderComparer : IComparer
    {
		SortOrder iSortOrder;
	    public SortOrderComparer(SortOrder SortOrder)
		{
    		this.iSortOrder = SortOrder;
		}
    	int IComparer.Compare(Object x, Object y)
		{
    	  	if(this.iSortOrder == SortOrder.Ascending)
    	  	{
    	  		return (new CaseInsensitiveComparer()).Compare(x, y);
    	  	}
    	  	else
    	  	{
    	  		// Swapping the arguments reverses the sign of the result, which gives descending
    	  		// order.
    	  		return (new CaseInsensitiveComparer()).Compare(y, x);
    	  	}
		}
    }
}
