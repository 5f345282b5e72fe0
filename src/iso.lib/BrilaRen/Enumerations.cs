/*
 * Returns the Description attribute text of a Fields member through reflection, or the member's
 * name when that member has no Description attribute.
 */
using System.ComponentModel;
using System.Linq;


namespace BrilaRen
{
	 public static class Enumerations
	 {
		  public static string GetEnumDescription(this Enums.Fields value)
		  {
				var fieldInfo = value.GetType().GetField(value.ToString());
				var attributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
  
				var attribute = attributes.SingleOrDefault() as DescriptionAttribute;
				return attribute == null ? value.ToString() : attribute.Description;
		  }
	 }
}
