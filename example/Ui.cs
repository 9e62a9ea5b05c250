// Small builders for scene objects: named GameObjects with their UI components and blank art.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Ui
    {
        public static GameObject Obj(string name, GameObject parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            // Passing false to SetParent keeps the default local transform under the parent
            // instead of preserving world position. A null parent leaves the object at the scene
            // root.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        public static Text Text(string name, GameObject parent, string text = "", bool active = true)
        {
            Text t = Obj(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, GameObject parent, bool active = true)
        {
            Image image = Obj(name, parent, active).AddComponent<Image>();
            image.sprite = Blank(name);
            return image;
        }

        public static RawImage Raw(string name, GameObject parent, bool active = true)
        {
            return Obj(name, parent, active).AddComponent<RawImage>();
        }

        public static Button Button(string name, GameObject parent, UnityAction onClick, bool active = true)
        {
            // The Button is added to the same GameObject as the Image built by Image(), so that
            // Image and its blank sprite form the button's visual.
            Button b = Image(name, parent, active).gameObject.AddComponent<Button>();
            // A null onClick gives a button with no listener; one can be added later through
            // onClick.
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        // A blank placeholder for the art the scenes would hold.
        public static Sprite Blank(string name, int size = 4)
        {
            // The texture's pixels are never set. The sprite spans the full size-by-size square
            // (4x4 by default) with a centred pivot.
            Texture2D tex = new Texture2D(size, size);
            tex.name = name;
            Sprite s = Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }
}
