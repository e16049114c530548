/*
 * Checks level geometry and the order in which level parts come. Triangles counts what
 * Triangulator produces, and the geometry tests compare that count with n − 2 for an n-point
 * polygon, both on hand-made shapes and on every level file shipped with the game. Parts drives a
 * game scene and reads back, in order, the part names it printed. The part tests compare those
 * names with GameProperties.UsedParts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

public class RulesTests : PlayTests {

	/// <summary>
	/// Triangulate fills indices only as its enumerator is advanced, so the loop drains it first;
	/// each three indices make one triangle, so a square's 6 indices count as 2.
	/// </summary>
	static int Triangles(IEnumerable<Vector3> points) {
		List<int> indices = new List<int>();
		IEnumerator triangulation = new Triangulator(points.ToArray()).Triangulate(indices, true);
		while (triangulation.MoveNext()) {
		}
		return indices.Count / 3;
	}

	static Vector3 V(float x, float y) {
		return new Vector3(x, y, 0f);
	}

	[Fact]
	public void TriangulatorGivesNMinusTwoTrianglesForConvexAndConcavePolygonsAndNoneUnderThreePoints() {
		Assert.Equal(2, Triangles(new[] { V(0, 0), V(1, 0), V(1, 1), V(0, 1) }));
		// The point at (1, 0.5) cuts a notch that makes this polygon concave; the reversed copy
		// checks that winding order leaves the count at 4.
		Vector3[] concave = { V(0, 0), V(2, 0), V(2, 2), V(1, 0.5f), V(0, 2), V(0, 1) };
		Assert.Equal(4, Triangles(concave));
		Assert.Equal(4, Triangles(concave.Reverse()));
		Assert.Equal(0, Triangles(new[] { V(0, 0), V(1, 0) }));
	}

	[Fact]
	public void EveryShippedLevelFileTriangulatesFully() {
		string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "LevelXmls"), "*.xml", SearchOption.AllDirectories);
		Assert.Equal(37, files.Length);
		foreach (string file in files) {
			XmlDocument level = new XmlDocument();
			level.Load(file);
			// Each point is stored as x,y,z text and parsed with the invariant culture, so a
			// locale using commas as decimal marks cannot misread it; the file passed as message
			// names the failing level.
			Func<XmlNode, Vector3[]> points = node => node.SelectNodes("Point").Cast<XmlElement>()
				.Select(point => point.GetAttribute("point").Split(',').Select(value => float.Parse(value, CultureInfo.InvariantCulture)).ToArray())
				.Select(xyz => new Vector3(xyz[0], xyz[1], xyz[2])).ToArray();
			Vector3[] left = points(level.SelectSingleNode("RootPoints/LeftLinePoints"));
			Vector3[] right = points(level.SelectSingleNode("RootPoints/RightLinePoints"));
			Assert.Equal(left.Length, right.Length);
			Assert.Equal(-5f, left[0].y);
			Assert.Equal(95f, left.Last().y);
			Assert.Equal(95f, right.Last().y);
			// each wall with its two outer corners, as LevelGenerator.generateLevel builds it
			foreach (Vector3[] wall in new[] { left, right }) {
				float corner = wall == left ? -40f : 40f;
				// A wall of 10 points becomes a 12-point polygon here and must give 10 triangles.
				Vector3[] polygon = new[] { V(corner, -5f) }.Concat(wall).Concat(new[] { V(corner, 95f) }).ToArray();
				Assert.True(Triangles(polygon) == polygon.Length - 2, file);
			}
			foreach (XmlNode obstacle in level.SelectNodes("RootPoints/Objects/Object")) {
				Assert.True(Triangles(points(obstacle)) == points(obstacle).Length - 2, file);
			}
		}
	}

	// The parts as LevelGenerator names them when it builds them, in a run of that many parts from that start
	static string[] Parts(int count, Action start) {
		string output = Output(() => {
			start();
			Engine.Run(1.5f);
			// The start already yields the first part, so count parts take count − 1 passes
			// through the two triggers.
			for (int i = 1; i < count; i++) {
				Scenes.Touch("BackTrigger");
				Scenes.Touch("FallTrigger");
				Engine.Run(0.5f);
			}
		});
		// Multiline lets ^ and $ match at each printed line, so only lines holding nothing but a
		// part name are kept.
		return Regex.Matches(output, "^(Easy|Medium|Hard)[1-6]$", RegexOptions.Multiline).Select(part => part.Value).ToArray();
	}

	[Fact]
	public void PartsComeThreeEasyThenThreeMediumThenHardWithNoRepeatInADifficulty() {
		string[] parts = Parts(8, () => Scenes.BuildGameScene(1));
		Assert.Equal(8, parts.Length);
		Assert.All(parts.Take(3), part => Assert.StartsWith("Easy", part));
		Assert.All(parts.Skip(3).Take(3), part => Assert.StartsWith("Medium", part));
		Assert.All(parts.Skip(6), part => Assert.StartsWith("Hard", part));
		Assert.Equal(6, parts.Take(6).Distinct().Count());
		// The digit ends each name, so Medium4 is recorded as 4; UsedParts must hold the same
		// digits in the same order.
		Assert.Equal(parts.Select(part => part.Last() - '0'), GameProperties.UsedParts);
	}

	[Fact]
	public void AGameContinuedFromTheUsedPartsReplaysThemThenGoesOn() {
		string[] first = Parts(4, () => Scenes.BuildGameScene(1));
		// a crash, the game-ended panel and its restart button
		string[] parts = Parts(6, () => {
			Scenes.Crash(5f);
			Engine.Run(2.5f);
			Scenes.Click();
		});
		Assert.Equal(first, parts.Take(4));
		Assert.All(parts.Skip(4), part => Assert.StartsWith("Medium", part));
		// Parts four to six are the replayed Medium part and two new ones, and all three must
		// differ.
		Assert.Equal(3, parts.Skip(3).Distinct().Count());
	}
}
