/*
 * Starts the scene and checks the generated network, the shared materials, the opening music and
 * the single starting hack, then generates a second level and checks that it replaces the first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneLoadsGeneratesTheNetworkAndPlaysMusic()
	{
		Play.Start();
		Play.Do("wait 1");

		Node[] nodes = Play.Nodes();
		// The levels present, deduplicated and sorted, must be exactly 1 to 4.
		Assert.Equal(new[] { 1, 2, 3, 4 }, nodes.Select(n => n.level).Distinct().OrderBy(l => l));
		Assert.Contains(nodes, n => n.links.Count > 0 && n.links.All(l => l.otherNode(n).neighbors.Contains(n)));
		Assert.Equal(3200, CS.master.mats.NodeBaseMat.renderQueue);
		Assert.Same(CS.master.mats.DataViewGlowMats[4], CS.master.mats.DataViewGlowMatDictionary['f']);
		Music music = CS.master.GetComponent<Music>();
		Assert.True(music.currentMusic.isPlaying);
		Assert.Equal("Planning1", music.currentMusic.clip.name);
		Assert.Single(CS.player.hacks);

		// A second level replaces the first: no new node is linked to an old one.
		CS.master.level.GenerateTestLevel();
		Play.Do("wait 0.1");
		Assert.All(Play.Nodes(), n => Assert.DoesNotContain(n.neighbors, m => m == null));
	}
}
