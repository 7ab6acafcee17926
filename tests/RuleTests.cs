/*
 * Checks three pieces of logic directly, with no scene: Tiled map parsing, distance-based movement
 * along a path of points, and isometric coordinate conversion with depth.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void TiledMapLoaderNamesGidsAcrossTilesetsAndReadsEachLayer()
    {
        // A 3-wide, 2-high map. A gid is the tileset's firstgid plus the tile id, so "tree" is 3 +
        // 0, and gid 0 marks an empty cell.
        var loader = new TiledMapLoader(@"<map width=""3"" height=""2"">
 <tileset firstgid=""1""><tile id=""0""><image source=""roads/road_we.png""/></tile><tile id=""1""><image source=""roads/road_ns.png""/></tile></tileset>
 <tileset firstgid=""3""><tile id=""0""><image source=""decorations/tree.png""/></tile></tileset>
 <layer><data><tile gid=""1""/><tile gid=""2""/><tile gid=""0""/><tile gid=""0""/><tile gid=""0""/><tile gid=""2""/></data></layer>
 <layer><data><tile gid=""3""/><tile gid=""0""/><tile gid=""0""/><tile gid=""0""/><tile gid=""0""/><tile gid=""0""/></data></layer>
</map>");
        loader.Load();
        Assert.Equal("road_ns", loader.GetSpriteFromGid(2));
        Assert.Equal("tree", loader.GetSpriteFromGid(3));
        // Gid 4 lies past the last tile of every tileset.
        Assert.Null(loader.GetSpriteFromGid(4));
        var layers = loader.GetLayers();
        // Layers are indexed [layer, x, y], and the data is read row by row: the second entry is x
        // = 1, y = 0, and the sixth is x = 2, y = 1.
        Assert.Equal(2, layers[0, 1, 0]);
        Assert.Equal(2, layers[0, 2, 1]);
        Assert.Equal(3, layers[1, 0, 0]);
        Assert.Equal(0, layers[1, 2, 1]);
    }

    [Fact]
    public void PathTracerFollowsATurnToItsEnd()
    {
        var turn = new PathTracer(new[] { new PathTracer.Point(new Vector2(0, 0), Vector2.right), new PathTracer.Point(new Vector2(1, 0), Vector2.up), new PathTracer.Point(new Vector2(1, 1), Vector2.zero) });
        // The distance is the sum of the two unit-long segments.
        Assert.Equal(2, turn.GetDistance());
        Assert.Equal(new Vector2(0.5f, 0), turn.GetPosition(0.5f));
        Assert.Equal(Vector2.right, turn.GetOrientation(0.5f));
        // At 1.5 the first segment is used up, so the position is 0.5 along the second, going up.
        Assert.Equal(new Vector2(1, 0.5f), turn.GetPosition(1.5f));
        Assert.Equal(Vector2.up, turn.GetOrientation(1.5f));
        // Past the end, the position stays at the last point and the orientation is that point's
        // zero vector.
        Assert.Equal(new Vector2(1, 1), turn.GetPosition(2.1f));
        Assert.Equal(Vector2.zero, turn.GetOrientation(2.1f));
    }

    [Fact]
    public void IsoToCartUndoesToIsoAndFartherTilesDrawBehind()
    {
        // A round trip returns the point to within 4 decimals.
        var back = Iso.ToCart(Iso.ToIso(new Vector2(3, 2)));
        Assert.Equal(3, back.x, 4);
        Assert.Equal(2, back.y, 4);
        // A larger x at the same y gives a lower depth, and a larger second argument raises the
        // depth on the same tile.
        Assert.True(Iso.GetDepth(new Vector2(2, 2), 0) < Iso.GetDepth(new Vector2(1, 2), 0));
        Assert.True(Iso.GetDepth(new Vector2(1, 2), 1) > Iso.GetDepth(new Vector2(1, 2), 0));
    }
}
