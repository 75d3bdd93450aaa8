using UnityEngine;

public class BoulderUtility
{
	///Checks if check is 
   	///greater than low and 
   	///less than high.
	public static bool Within(float check, float low, float high)
	{
		// Both bounds are exclusive, so a value equal to low or high returns false.
		return (check > low && check < high);
	}
}
