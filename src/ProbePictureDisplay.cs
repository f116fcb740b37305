using UnityEngine;
using UnityEngine.EventSystems;

public class ProbePictureDisplay : MonoBehaviour
{
    RectTransform rectTransform;

    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // A zero Y scale hides the panel until ScaleImage tweens it to full height.
        rectTransform.localScale = new Vector3(15,0,0);
    }

    public void ScaleImage()
    {
        
        LeanTween.scale(rectTransform,new Vector3(15,15,0),0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CloseProbeDisplay()
    {
        // Returns the panel to the hidden starting scale over half a second.
        LeanTween.scale(rectTransform,new Vector3(15,0,0),0.5f);
    }
}
