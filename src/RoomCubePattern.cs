/// <summary>
/// Pattern set on each room; LevelManager casts its table numbers straight to these values, so the
/// numbers must stay as they are.
/// </summary>
public enum RoomCubePattern
{
	None = 0,
	Spikes48percent = 1,
	Spikes = 2,
	SpikesUpDown = 3,
	SpikesUpDown2 = 4,
	Lazers = 5,
	LazersLoop = 6,
	LazersMiddle = 7,
	LazersMiddleLoop = 8,
	LazersStaircase = 9,
	LazersStaircase2 = 10,
	LazersRotatingCube = 11,
	LazersRotatingCube12 = 12,
	LazersRotatingCube13 = 13,
	LazersRotatingCube14 = 14,
	LazersRotatingCube15 = 15
}
