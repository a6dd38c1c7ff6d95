/*
 * Turns sprite sorting order into depth. For the first four entries of ArrayObj, which must exist,
 * each child SpriteRenderer's local z becomes sortingOrder × -0.001 (order 5 gives -0.005), and
 * its order resets to zero.
 */
using UnityEngine;

public class SortingLayers : MonoBehaviour
{
    [SerializeField] private GameObject[] ArrayObj;

    public void Sorting()
    {
        for (int i = 0; i < 4; i++)
        {
            var obj = ArrayObj[i];
            var arraySprite = obj.GetComponentsInChildren<SpriteRenderer>();
            foreach (var r in arraySprite)
            {
                var objs = r.gameObject;
                var s = r.sortingOrder;
                objs.transform.localPosition = new Vector3(objs.transform.localPosition.x, objs.transform.localPosition.y,
                    s * -0.001f);
                r.sortingOrder = 0;
            }
        }
    }
}
