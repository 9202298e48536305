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
            Host.Builders["Benchmark03"] = () => Create<Benchmark03>("Benchmark03", b => b.TheFont = new Font { name = "LiberationSans", material = new Material() });
            Host.Builders["AccessTokenMenu"] = () => Create<AccessTokenMenu>("AccessTokenMenu");
            Host.Builders["AppEvents"] = () => Create<AppEvents>("AppEvents");
            Host.Builders["AppLinks"] = () => Create<AppLinks>("AppLinks");
            Host.Builders["Pay"] = () => Create<Pay>("Pay");
            Host.Builders["lightningEffect"] = Lightning;
            Host.Builders["highlight"] = Highlight;
            Host.Builders["chairAnimation"] = Chairs;
            Host.Builders["HighlightAnimation"] = () => Create<HighlightAnimation>("HighlightAnimation");
        }

        /// <summary>A root with the behaviour; the root wakes after the builder has set its data.</summary>
        private static T Create<T>(string name, System.Action<T> data = null) where T : MonoBehaviour
        {
            GameObject root = Build.Root(name);
            T behaviour = root.AddComponent<T>();
            data?.Invoke(behaviour);
            root.SetActive(true);
            return behaviour;
        }

        private static void Lightning()
        {
            GameObject camera = Build.Root("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.SetActive(true);
            GameObject bolt = Engine.Prefab("Lightning");
            bolt.AddComponent<LightningBoltScript>();
            GameObject explosion = Engine.Prefab("Explosion");
            explosion.AddComponent<ParticleSystem>();
            Create<lightningEffect>("lightningEffect", e =>
            {
                e.p_lightning = bolt;
                e.p_explosion = explosion;
            });
        }

        private static void Highlight()
        {
            Create<highlight>("highlight", h =>
            {
                h.ellipse = Build.Add<Image>(h.gameObject, "Ellipse");
                h.ellipse.sprite = Build.Sprite("ellipse");
            });
        }

        private static void Chairs()
        {
            Create<chairAnimation>("chairAnimation", c =>
            {
                c.chair1 = Piece(c.gameObject, "Chair1", -2, 0);
                c.chair2 = Piece(c.gameObject, "Chair2", 0, 1);
                c.chair3 = Piece(c.gameObject, "Chair3", 2, 0);
                c.table = Piece(c.gameObject, "Table", 0, -1);
                c.chairs_front = new[] { Build.Sprite("chair_front_wood"), Build.Sprite("chair_front_white") };
                c.chairs_back = new[] { Build.Sprite("chair_back_wood"), Build.Sprite("chair_back_white") };
                c.table_sprites = new[] { Build.Sprite("table_wood"), Build.Sprite("table_white") };
            });
        }

        private static GameObject Piece(GameObject parent, string name, float x, float y)
        {
            SpriteRenderer piece = Build.Add<SpriteRenderer>(parent, name);
            piece.transform.position = new Vector3(x, y, 0);
            return piece.gameObject;
        }
    }
}
