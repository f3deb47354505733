/*
 * Display size presets numbered 1 to 23 with no gaps; size1030 and size3035 come last as 22 and
 * 23.
 */
using UnityEngine;

public enum DisplaySize
{
	size1010	= 1,
	size1020 	= 2,
	size1515 	= 3,
	size1520 	= 4,
	size1525	= 5,
	size1530	= 6,
	size2020	= 7,
	size2025	= 8,
	size2030	= 9,
	size2040	= 10,
	size2520	= 11,
	size2525	= 12,
	size2530	= 13,
	size2540	= 14,
	size3030	= 15,
	size3535	= 16,
	size3040 	= 17,
	size4040	= 18,
	size4545	= 19,
	size5040	= 20,
	size6040	= 21,
	
	size1030	= 22,
	size3035	= 23,
}
