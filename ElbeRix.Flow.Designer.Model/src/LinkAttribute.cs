/*
 * Declares a marker attribute with no members or settings.
 */
using System;

namespace ElbeRix.Flow.Designer.Model
{
    public class LinkAttribute : Attribute
    {
	    public LinkAttribute()
	    {
		
	    }
    }
}
