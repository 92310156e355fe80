using System.Collections.Generic;
using UnityEngine;

// A node of a path graph. Its neighbour list lives here and is cleared when the node is added to a graph again.
public class LbGraphNode : MonoBehaviour
{
	[System.NonSerialized] public Transform mXform;
	[System.NonSerialized] public int mNodeKey;		// hash of the node's name
	[System.NonSerialized] public List<LbGraphNode> mNeighbours = new List<LbGraphNode>();

	public virtual void Awake()
	{
		mXform = transform;
		InitGraphNodeParams();
	}

	public virtual void OnSpawned()
	{
	}

	public void InitGraphNodeParams()
	{
		mNodeKey = name.GetHashCode();
	}

	public virtual Vector3 GetPosition()
	{
		return( mXform.position );
	}

	public virtual Vector3 GetGraphPosition( bool centered = true )
	{
		return( mXform.position );
	}

	public bool IsNodeHibernated()
	{
		return( !gameObject.activeSelf );
	}

	public void SetPosition( float x, float y, float z )
	{
		mXform.position = new Vector3( x, y, z );
	}

	public void SetPosition( Vector3 pos )
	{
		mXform.position = pos;
	}

	public void SetLocalPosition( float x, float y, float z )
	{
		mXform.localPosition = new Vector3( x, y, z );
	}
}
