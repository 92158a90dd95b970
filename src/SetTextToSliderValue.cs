/*
 * Copies the value of the Slider on this object into a Text. The Slider is fetched at Start, so
 * the update needs to come after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextToSliderValue : MonoBehaviour
{
    Slider _parentSlider;
    [SerializeField] Text _TextToDisplaySliderValue;
    // Start is called before the first frame update
    void Start()
    {
        _parentSlider = GetComponent<Slider>();
    }
    public void SetTextToSliderValueNow()
    {
        _TextToDisplaySliderValue.text = _parentSlider.value.ToString();
    }

}
