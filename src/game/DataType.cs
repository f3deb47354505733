/*
 * Race identifiers given both as an enum and as matching int constants; value 7 is defined in
 * neither.
 */
using UnityEngine;



public class Race
{
	public enum race
	{
		Human = 1,
		Orc = 2,
		Elf = 3,
		Dragon = 4,
		God = 5,
		Robot = 6,
		DEVIL = 8
	}

	public const int HUMAN  		= 1;
	public const int ORC    		= 2;
	public const int ELF    		= 3;
	public const int DRAGON 		= 4;
	public const int GOD    		= 5;
	public const int ROBOT  		= 6;
	public const int DEVIL			= 8;
	
	
}
