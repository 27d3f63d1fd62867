/*
 * Pairs a connection flag value with the mesh used for it.
 */
using UnityEngine;
using System;

[Serializable]
public class PathBlockConnection
{
	[BitMask(typeof(Connection))]
	public Connection connection;
	public Mesh mesh;

	public PathBlockConnection()
	{ }

	public PathBlockConnection(Connection c, Mesh m)
	{
		connection = c;
		mesh = m;
	}

}
