/*
 * Splits a sphere into six cube faces of Size by Size cells, stored flat in Cells by CellIndex.
 * GetDirection projects a cell centre from its face onto a sphere of Radius, and GetCell reverses
 * that to find the cell under a position; the random pickers sample Cells for a free matching
 * cell.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class SphereGrid : MonoBehaviour
{
	[Flags]
	public enum TerrainType
	{
		Ground = 1, Water = 2, Blocked = 4
	}
	
	[Serializable]
	public class Cell
	{
		public int Axis;
		public int I;
		public int J;
		public bool Walkable;
		public TerrainType terrain;
		public float Distance;
		public GameObject Occupant;
	}
	public Collider[] Colliders;
	[NonSerialized]
	Vector3[] axises = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward, Vector3.left, Vector3.down, Vector3.back };

	public int Size = 10;
	public float Radius = 30;
	public Cell[] Cells;
	public float WalkableMargin = 0.1f;
	public float HousingAngle = 10;
	public float SiteAngle = 10;
    [FormerlySerializedAs("HemisphereAngle")]
	public float MaxWalkingAngle = 70;
	[SerializeField] string m_WaterTag = "Water";
	[SerializeField] string m_BlockedGroundTag = "BlockedGround";
	
	Vector3 GetDirection(int axisi, int i, int j)
	{
		Vector3 axis = axises[axisi];
		// For right (1,0,0) the rotated components give up as the i axis and forward as the j
		// axis, both perpendicular to the face normal.
		Vector3 i_axis = new Vector3(axis.z, axis.x, axis.y);
		Vector3 j_axis = new Vector3(axis.y, axis.z, axis.x);
		Vector3 position = axis;
		// With Size 10, i 0 lands at -0.9 and i 9 at 0.9 across the face's -1..1 span.
		position += i_axis * ((i + 0.5f) * 2 / Size - 1) + j_axis * ((j + 0.5f) * 2 / Size - 1);
		position = position.normalized * Radius;
		return position;
	}	

	public bool Walkable(Vector3 position)
	{
		Cell cell = GetCell(position);
		return cell.Walkable && cell.Occupant == null;
	}

	public Cell GetCell(Vector3 position)
	{
		// The face is the axis of the largest component, up to about 55 degrees away at a corner;
		// a tie matches the first face in axis order, so edge points go to the earlier face.
		float largest = Mathf.Max(Mathf.Abs(position.x), Mathf.Max(Mathf.Abs(position.y), Mathf.Abs(position.z)));
		for(int i = 0; i < axises.Length; i++)
		{
			Vector3 axis = axises[i];
			float dot = Vector3.Dot(position, axis);
			if(dot > 0 && dot >= largest)
			{
				// Dividing by the dot puts the point on the face plane, so the other two
				// components lie in -1..1.
				position /= dot;
				Vector3 i_axis = new Vector3(axis.z, axis.x, axis.y);
				Vector3 j_axis = new Vector3(axis.y, axis.z, axis.x);
				float xi = Vector3.Dot(position, i_axis);
				float yi = Vector3.Dot(position, j_axis);
				// Inverse of GetDirection: xi -0.9 with Size 10 gives 0.1*5 - 0.5 = 0; the clamp
				// keeps edge points on the face.
				int ci = Mathf.Clamp(Mathf.RoundToInt((xi + 1) * Size / 2 - 0.5f), 0, Size - 1);
				int cj = Mathf.Clamp(Mathf.RoundToInt((yi + 1) * Size / 2 - 0.5f), 0, Size - 1);
				return Cells[CellIndex(i, ci, cj)];
			}
		}

		// Reached only when no face matches, as for the zero vector; this cell is not in Cells and
		// is not walkable.
		return new Cell();
	}

	int CellIndex(int axis, int i, int j)
	{
		return axis * Size * Size + i * Size + j;
	}
	
	public Vector3 ChooseRandomEmptyPosition()
	{
		// At most 100 tries; after that Vector3.up is returned without checking it.
		for(int i = 0; i < 100; i++)
		{
			Cell cell = Cells[UnityEngine.Random.Range(0, Cells.Length)];
			if(cell.Walkable && cell.Occupant == null)
				return GetDirection(cell);
		}
		
		return Vector3.up;
	}

	public Vector3 ChooseRandomEmptyPosition(TerrainType terrainMask)
	{
		for(int i = 0; i < 100; i++)
		{
			Cell cell = Cells[UnityEngine.Random.Range(0, Cells.Length)];
			// Tests the terrain mask instead of Walkable.
			if(HasTerrain(terrainMask, cell.terrain) && cell.Occupant == null)
				return GetDirection(cell);
		}

		return Vector3.up;
	}

	public Vector3 GetDirection(Cell cell)
	{
		return GetDirection(cell.Axis, cell.I, cell.J);
	}

	public static bool HasTerrain(TerrainType aTerrainMask, TerrainType aType)
	{
		// Ground|Water matches either flag; Blocked matches neither.
		return (aTerrainMask & aType) != 0;
	}
}
