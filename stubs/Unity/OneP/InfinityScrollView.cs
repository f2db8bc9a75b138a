// Stand-in for the OneP InfinityScrollView plug-in: a list that makes one item (a copy of its item prefab) per index under its content and reloads each.
using UnityEngine;
using UnityEngine.UI;

namespace OneP.InfinityScrollView
{
    public class InfinityBaseItem : MonoBehaviour
    {
        // A row shows the data at _index; the game's rows override this.
        public virtual void Reload(InfinityScrollView _infinity, int _index) { }
    }

    public class InfinityScrollView : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public RectTransform content;
        // The row template; its copies are named "item_<index>" (the code finds rows by that prefix).
        public GameObject prefab;
        public int totalNumberItem;

        // Setup always rebuilds every row, so whether the view counts as set up changes nothing here.
        public void SetIsInit(bool value) { }

        // Rebuilds the rows: one per index from 0 to count - 1, each reloaded with its index.
        public void Setup(int count)
        {
            totalNumberItem = count;
            foreach (Transform child in content)
                if (child.name.StartsWith("item_")) DestroyImmediate(child.gameObject);
            prefab.SetActive(false);
            for (int i = 0; i < count; i++)
            {
                GameObject item = Instantiate(prefab, content);
                item.name = "item_" + i;
                item.SetActive(true);
                foreach (var row in item.GetComponents<InfinityBaseItem>()) row.Reload(this, i);
            }
        }

        // The row at index was removed from the data: the list shrinks by one and is rebuilt.
        public void ItemDeleted(int index) => Setup(totalNumberItem - 1);
    }
}
