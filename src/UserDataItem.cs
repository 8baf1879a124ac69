using UnityEngine;
using UnityEngine.UI;

public class UserDataItem : MonoBehaviour
{
    /// <summary>
    /// Properties are not serialized by Unity; these are set at runtime.
    /// </summary>
    public string fID { get; set; }
    public string picURL { get; set; }
    // Failed loads of the picture retried so far.
    public int picTries { get; set; }

    public Image imgPic;
    public Text txtName;
}
