using UnityEngine;

public class MathUtil
{	
	public static int IntParseFast(string value)
    {
		int result = 0;
		int result_sign = 1;
		
		for (int i = 0; i < value.Length; i++)
		{
			if (value[i] == '+')
			{
				result_sign = 1;			//poor parsing: allows numbers like "1-2-3-4" to be interpereted as as "4", but takes advantage of expected string input
			}
			else if (value[i] == '-')
			{
				result_sign = -1;			//poor parsing: allows numbers like "1-2-3-4" to be interpereted as as "4", but takes advantage of expected string input
			}
			else
			{
				result = 10 * result + (value[i] - 48);	//poor parsing: allows non-numerical extra digits, eg: "1a2b3c4" converts to "31011", but takes advantage of expected string input
			}
		}
		
		result *= result_sign;
		
		return(result); 
    }
	
	public static int FloatToIntFast(float value)
    {  		
		return((int)value); 			//changed this for xcode5/armv7; it was doing some type of int_32 hack to conver fast; hacks aren't compatible with armv7	(int)((int)((int)(.5 + 1e10 + f) + 0x80000000u) - 1410065408);	 
    }
	
}
