/// <summary>
/// Room kinds; FloorCubes and FloorCubesBackAndFront rooms get an animated floor.
/// </summary>
public enum RoomType
{
	CubesNormal = 1,
	FloorCubes = 4,
	FloorPattern = 6,
	FloorCubesBackAndFront = 8
}
