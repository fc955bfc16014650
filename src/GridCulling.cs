using UnityEngine;

/// <summary>
/// Splits the world into a grid of cells for CObjectManager. The grid covers -2000..2000 in x and
/// z in 40 by 40 cells of 100 units; a cell's index is row * xGridSegs + column, the row counting
/// along z. Positions outside are clamped to the edge cells. Each lookup leaves the bounds of the
/// found cell in lowBoundX/highBoundX (x) and lowBoundY/highBoundY (z).
/// </summary>
public static class GridCulling
{
	public static float minX = -2000f;
	public static float maxX = 2000f;
	public static float minZ = -2000f;
	public static float maxZ = 2000f;
	public static int xGridSegs = 40;
	public static int zGridSegs = 40;

	public static bool initialised = false;
	public static int size;
	static float cellSizeX;
	static float cellSizeZ;

	public static float lowBoundX;
	public static float lowBoundY;
	public static float highBoundX;
	public static float highBoundY;

	public static void initialise()
	{
		size = xGridSegs * zGridSegs;
		cellSizeX = ( maxX - minX ) / xGridSegs;
		cellSizeZ = ( maxZ - minZ ) / zGridSegs;
		initialised = true;
	}

	public static int getGridForPosition( Vector3 inPos )
	{
		return getGridForPosition( inPos.x, inPos.z );
	}

	public static int getGridForPosition( float x, float z )
	{
		if( !initialised )
		{
			initialise();
		}
		int column = Mathf.Clamp( Mathf.FloorToInt( ( x - minX ) / cellSizeX ), 0, xGridSegs - 1 );
		int row = Mathf.Clamp( Mathf.FloorToInt( ( z - minZ ) / cellSizeZ ), 0, zGridSegs - 1 );

		lowBoundX = minX + column * cellSizeX;
		highBoundX = lowBoundX + cellSizeX;
		lowBoundY = minZ + row * cellSizeZ;
		highBoundY = lowBoundY + cellSizeZ;

		return row * xGridSegs + column;
	}
}
