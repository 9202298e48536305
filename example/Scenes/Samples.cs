/*
 * Registers a parameterless builder in Host.Builders for each sample scene name, so a scene is
 * made only when its entry runs. Most builders call Build.Scene directly; Lightning, Highlight and
 * Chairs first make the objects that the scene component's fields will point at, and Chairs uses
 * Piece to place its sprites.
 */
using DigitalRuby.LightningBolt;
using Facebook.Unity.Example;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

namespace Example.Scenes
{
    /// <summary>
    /// The sample scenes shipped with the code: Benchmark03, the Facebook example menus and the effects.
    /// </summary>
    public static class Samples
    {
        public static void Register()
        {
            // Benchmark03's TheFont is set to a Font made in code, named Sans, with a new
            // Material.
            Host.Builders["Benchmark03"] = () => Build.Scene<Benchmark03>("Benchmark03", b => b.TheFont = new Font { name = "Sans", material = new Material() });
            Host.Builders["AccessTokenMenu"] = () => Build.Scene<AccessTokenMenu>("AccessTokenMenu");
            Host.Builders["AppEvents"] = () => Build.Scene<AppEvents>("AppEvents");
            Host.Builders["AppLinks"] = () => Build.Scene<AppLinks>("AppLinks");
            Host.Builders["Pay"] = () => Build.Scene<Pay>("Pay");
            Host.Builders["lightningEffect"] = Lightning;
            Host.Builders["highlight"] = Highlight;
            Host.Builders["chairAnimation"] = Chairs;
            Host.Builders["HighlightAnimation"] = () => Build.Scene<HighlightAnimation>("HighlightAnimation");
        }

        private static void Lightning()
        {
            GameObject camera = Build.Root("Main Camera");
            // The MainCamera tag lets Camera.main find this camera.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.SetActive(true);
            // The bolt and the explosion get their components before Build.Scene, so the callback
            // stores objects that are already equipped in the effect's fields.
            GameObject bolt = Engine.Prefab("Lightning");
            bolt.AddComponent<LightningBoltScript>();
            GameObject explosion = Engine.Prefab("Explosion");
            explosion.AddComponent<ParticleSystem>();
            Build.Scene<lightningEffect>("lightningEffect", e =>
            {
                e.p_lightning = bolt;
                e.p_explosion = explosion;
            });
        }

        private static void Highlight()
        {
            Build.Scene<highlight>("highlight", h =>
            {
                h.ellipse = Build.Add<Image>(h.gameObject, "Ellipse");
                h.ellipse.sprite = Build.Sprite("ellipse");
            });
        }

        private static void Chairs()
        {
            Build.Scene<chairAnimation>("chairAnimation", c =>
            {
                // The chairs stand at x -2, 0 and 2, with the middle one raised to y 1, around the
                // table at (0, -1).
                c.chair1 = Piece(c.gameObject, "Chair1", -2, 0);
                c.chair2 = Piece(c.gameObject, "Chair2", 0, 1);
                c.chair3 = Piece(c.gameObject, "Chair3", 2, 0);
                c.table = Piece(c.gameObject, "Table", 0, -1);
                // In all three arrays index 0 is the wood sprite and index 1 the white one, so a
                // single index picks a matching set.
                c.chairs_front = new[] { Build.Sprite("chair_front_wood"), Build.Sprite("chair_front_white") };
                c.chairs_back = new[] { Build.Sprite("chair_back_wood"), Build.Sprite("chair_back_white") };
                c.table_sprites = new[] { Build.Sprite("table_wood"), Build.Sprite("table_white") };
            });
        }

        /// <summary>
        /// Adds a SpriteRenderer under parent through Build.Add, moves it to world position (x, y,
        /// 0) and returns its GameObject, which is the type the chair and table fields hold.
        /// </summary>
        private static GameObject Piece(GameObject parent, string name, float x, float y)
        {
            SpriteRenderer piece = Build.Add<SpriteRenderer>(parent, name);
            piece.transform.position = new Vector3(x, y, 0);
            return piece.gameObject;
        }
    }
}
