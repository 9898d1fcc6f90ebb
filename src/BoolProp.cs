/*
 * Stores a nullable boolean in the inherited Data field and, on read, converts any non-bool data
 * into a bool.
 */
using Newtonsoft.Json;

namespace Ellelor.Halide 
{
	public class BoolProp : DsProperty
	{
		public BoolProp() { }
		
		public BoolProp(string propertyName, bool? value)
		{
			Name = propertyName;
			
			if (value != null)
			{
				Value = value;
			}
		}


		[JsonIgnore]
		public bool? Value
		{
			get 
			{ 
				if (Data != null && Data.GetType() != typeof(bool))
				{
					// Matches "true" in any case, "1" or "-1" as true and anything else as false,
					// then writes the result back to Data.
					Data = Data.ToString().ToLower() == "true" || Data.ToString() == "1" || Data.ToString() == "-1";
				}

				return (bool?)Data; 
			}
			set 
			{
				ClearTypeBooleans();
				IsBool = true;
				Data = value;
			}
		}
	}
}
