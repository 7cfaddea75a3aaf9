/*
 * Each fact checks the booted level scene: how the generator lays out its pieces and rebuilds
 * them, how a collected gem is counted, shown and saved, how CombineChildren merges meshes, how
 * the camera, mirror ball and backdrop follow the ball, and the position reported when the ball
 * leaves a collision. Expected counts and positions come from the example scene as it boots, so
 * pieces and vertices are checked by exact number.
 */
using System.Linq;
using LANNETRA;
using UnityEngine;
using UnityEngine.UI;
using Welsaro.Core;
using Xunit;

// The level, its gems, the combined scenery, and what follows the ball.
public class LevelTests : GameTest
{
    [Fact]
    public void TheGeneratorBuildsALevelOfAlternatingSidesAndRebuildsItOnRegenerate()
    {
        Transform root = Find("__LevelRoot").transform;
        // Cast over the root uses Transform's enumeration, which gives the pieces in child order.
        Transform[] pieces = root.Cast<Transform>().ToArray();

        Assert.Equal(46, pieces.Length);
        Assert.Equal("StartPiece(Clone)", pieces[0].name);
        float y = 0f;
        // Every piece after the start piece must begin where the one before it ends: the first at
        // y 0, the next at that piece's BlockLength, and so on as a running sum.
        foreach (Transform piece in pieces.Skip(1))
        {
            Assert.Equal(y, piece.position.y);
            y += piece.GetComponent<LevelGeneratorBlockInfoView>().BlockLength;
        }
        string[] sides = pieces.Select(p => p.name).Where(n => n.StartsWith("Left") || n.StartsWith("Right")).ToArray();
        // The first four letters are "Left" or "Righ", so any two neighbouring side pieces must
        // differ in them; two Left pieces in a row fail.
        Assert.All(sides.Zip(sides.Skip(1)), pair => Assert.NotEqual(pair.First.Substring(0, 4), pair.Second.Substring(0, 4)));
        Assert.Contains(pieces, p => p.name.StartsWith("Middle"));
        Assert.Contains(pieces, p => p.GetComponentInChildren<GemComponent>() != null);
        // Gems may appear anywhere except in the first two pieces.
        Assert.DoesNotContain(pieces.Take(2), p => p.GetComponentInChildren<GemComponent>() != null);

        LevelRoot.Instance.GetComponent<LevelGeneratorView>().RegenerateLevel();
        Wait(0.1f);

        // The old pieces compare equal to null once destroyed, and a full new set of 46 must take
        // their place.
        Assert.All(pieces, piece => Assert.True(piece == null));
        Assert.Equal(46, root.childCount);

        LevelGeneratorView generator = LevelRoot.Instance.GetComponent<LevelGeneratorView>();
        // Turning the generator off and on again must not add a second level beside the first.
        generator.enabled = false;
        generator.enabled = true;
        Wait(0.1f);
        Assert.Equal(46, root.childCount);
    }

    [Fact]
    public void AGemTheBallMeetsIsCountedShownAndKeptForTheNextRun()
    {
        StartRound();
        GameObject gem = Find("Gem(Clone)");

        // Hitting the gem must count it, update the counter text, flash the icon and play the
        // collect sound all at once.
        Assert.True(Player.Hit("Gem(Clone)"));

        Assert.Equal(1, GameManager.Instance.GemCount);
        Assert.Equal("1", Find<Text>("GemCounter").text);
        Assert.Equal("gem flash", Find<Image>("GemIcon").sprite.name);
        Assert.Contains("[Sound] gemcollect", Log);
        // After 0.6 seconds the gem must be gone and the icon back to its plain sprite, with the
        // counter fully shown.
        Wait(0.6f);
        Assert.False(gem.activeSelf);
        Assert.Equal("gem", Find<Image>("GemIcon").sprite.name);
        Assert.Equal(1f, Find<CanvasGroup>("GemCounter").alpha);

        // Restart clears what was held in memory but keeps what was saved, so the count must come
        // back as 1.
        Restart();
        Assert.Equal(1, GameManager.Instance.GemCount);
        Assert.Equal("1", Find<Text>("GemCounter").text);
    }

    [Fact]
    public void CombineChildrenMergesTheMeshesOfAMaterialAndHidesTheChildren()
    {
        GameObject scenery = Find("Scenery");
        Mesh mesh = scenery.GetComponent<MeshFilter>().mesh;
        Assert.Equal(8, mesh.vertices.Length);
        // The scene's scenery comes from two quads of four vertices each, so the triangles of the
        // second quad repeat the first one's pattern shifted by 4 (0,2,1 becomes 4,6,5).
        Assert.Equal(new Vector3(-4f, 0f), mesh.vertices[0]);
        Assert.Equal(new Vector3(5f, 1f), mesh.vertices[7]);
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 4, 6, 5, 6, 7, 5 }, mesh.triangles);
        Assert.True(scenery.GetComponent<MeshRenderer>().enabled);
        Assert.False(Find("RockA").GetComponent<MeshRenderer>().enabled);

        var pile = new GameObject("Pile");
        Material sand = new Material("Sand"), clay = new Material("Clay");
        // Sand appears twice and clay once, each with the same 8-vertex mesh, so combining by
        // material must give one mesh of 16 vertices and one of 8.
        foreach (Material material in new[] { sand, clay, sand })
        {
            var part = new GameObject(material.name);
            part.transform.SetParent(pile.transform);
            part.AddComponent<MeshFilter>().sharedMesh = scenery.GetComponent<MeshFilter>().mesh;
            part.AddComponent<MeshRenderer>().sharedMaterial = material;
        }
        pile.AddComponent<CombineChildren>();
        Wait(0.1f);

        Transform[] combined = pile.transform.Cast<Transform>().Where(t => t.name == "Combined mesh").ToArray();
        Assert.Equal(new[] { 8, 16 }, combined.Select(t => t.GetComponent<MeshFilter>().mesh.vertices.Length).OrderBy(n => n));
    }

    [Fact]
    public void TheCameraAlignsTheStartAnchorThenFollowsTheBallAndTheMirrorAndBackdropFollowToo()
    {
        Camera camera = Camera.main;
        Vector3 bottomBar = camera.ScreenToWorldPoint(Find("BottomBar").transform.position);
        // Converting the bottom bar's screen position to world space must give the start anchor's
        // height, to 3 decimals.
        Assert.Equal(Find("StartAnchor").transform.position.y, bottomBar.y, 3);

        Transform mirror = Find("MirrorBall").transform;
        // The mirror ball is a child of the ball and sits 4 units below the origin at the start.
        Assert.Same(Ball.transform, mirror.parent);
        Assert.Equal(-4f, mirror.position.y);

        StartRound();
        Wait(3f);
        // After three seconds of play the camera must stay between 5 and 12 units above the ball,
        // and the backdrop within 6 units below the camera.
        Assert.InRange(camera.transform.position.y - Ball.transform.position.y, 5f, 12f);
        Assert.InRange(camera.transform.position.y - Find("Backdrop").transform.position.y, 0f, 6f);
        // The mirror's trail must copy the ball's trail time, and that time must be positive so
        // the trail really shows.
        Assert.Equal(Ball.TrailRenderer.time, mirror.GetComponent<TrailRenderer>().time);
        Assert.True(mirror.GetComponent<TrailRenderer>().time > 0f);
    }

    [Fact]
    public void ABallLeavingACollisionReportsWhereItLeft()
    {
        StartRound();
        Vector3 left = Vector3.zero;
        Ball.GetComponent<Collision2DEvents>().CollisionExitEvent += position => left = position;

        Assert.True(Player.Hit("WallLeft"));

        // The exit position is compared within half a unit of where the ball ends up after the
        // hit.
        Assert.Equal(Ball.transform.position, left, new Vector3Comparer());
    }

    /// <summary>
    /// Equals treats two vectors as equal when they are less than 0.5 apart. Such a rule is not
    /// transitive, so GetHashCode returns 0 for every vector; any other hash could place two
    /// vectors that compare equal in different buckets.
    /// </summary>
    private sealed class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.5f;

        public int GetHashCode(Vector3 v) => 0;
    }
}
