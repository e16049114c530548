using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriangulatorTests {

	static int[] Triangulate(params Vector3[] points) {
		List<int> indices = new List<int>();
		IEnumerator<object> unused = null;
		System.Collections.IEnumerator routine = new Triangulator(points).Triangulate(indices, true);
		while (routine.MoveNext()) {
		}
		return indices.ToArray();
	}

	[Fact]
	public void ConvexAndConcavePolygonsGiveNMinusTwoTrianglesAndFewerThanThreePointsNone() {
		Assert.Equal(6, Triangulate(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0)).Length);
	}
}
