// Small working replacement of the Fs framework, written from its callers: a view is shown or
// hidden with its GameObject.
using UnityEngine;

namespace Fs.Framework.UI
{
    public class FsView : MonoBehaviour
    {
        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
