/*
 * Input slots with consecutive explicit values from zero through eight.
 */
using System;

public enum INPUT : int
{
	Left		= 0,
	Right		= 1,
	Up			= 2,
	Down		= 3,
	Action		= 4,
  Action2   = 5,
	Accelerate	= 6,
	Pause   	= 7,
	FPS			= 8
}
