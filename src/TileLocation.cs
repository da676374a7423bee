/// <summary>
/// A tile's place on the world grid; x grows east and z grows north.
/// </summary>
public class TileLocation {

	public int x;
	public int z;

	public TileLocation(int x, int z){
		this.x = x;
		this.z = z;
	}

	// Each test is true only for a direct neighbour on that side of the other location.
	public bool IsNorthOf(TileLocation other){
		return x == other.x && z == other.z + 1;
	}

	public bool IsSouthOf(TileLocation other){
		return x == other.x && z == other.z - 1;
	}

	public bool IsEastOf(TileLocation other){
		return z == other.z && x == other.x + 1;
	}

	public bool IsWestOf(TileLocation other){
		return z == other.z && x == other.x - 1;
	}
}
