/*
 * Fills a parent object with a flat grid of copies of one object, spaced one unit apart on X and
 * Z, and shows how many copies there are. A grid is built at Start if that option is on, and again
 * on each button click using the slider values. Every build first destroys the parent's existing
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstantiateByGrid : MonoBehaviour
{
    [SerializeField] private GameObject _Obj;
    [SerializeField] private int _StartX = 10;
    [SerializeField] private int _StartY = 10;
    [SerializeField] private GameObject _ParentObj;
    [SerializeField] private Slider _SliderX;
    [SerializeField] private Slider _SliderY;
    [SerializeField] private Text _TextForCounting;
    [SerializeField] private Button _Button;
    [SerializeField] private bool _InstantiateAtStart = false;
    // Start is called before the first frame update
    void Start()
    {
        if(_InstantiateAtStart)
        {
            InstantiateNow(_StartX, _StartY, _Obj, _ParentObj);
        }
    }
    private void OnEnable()
    {
        _Button.onClick.AddListener(InstantiateBySliders);
    }
    private void OnDisable()
    {
        _Button.onClick.RemoveListener(InstantiateBySliders);

    }
    public void InstantiateBySliders()
    {
        // Floor drops the fraction, so sliders at 7.8 and 5.2 build a 7 by 5 grid and show 35.
        InstantiateNow((int)Mathf.Floor(_SliderX.value), (int)Mathf.Floor(_SliderY.value), _Obj, _ParentObj);
    }
    public void InstantiateNow(int x, int y, GameObject _object, GameObject _parent)
    {
        ClearChilds(_parent);
        for (int z = 0;z<y; z++)
        {
            for (int i =0; i < x; i++)
            {
                // Each copy sits at the parent's position, offset by i on X and z on Z, at the
                // parent's height.
                Instantiate(_object, new Vector3(_parent.transform.position.x + i,_parent.transform.position.y,_parent.transform.position.z + z), Quaternion.identity, _parent.transform); 
            }
        }
        if (_TextForCounting != null) _TextForCounting.text = (x * y).ToString();
    }
    private void ClearChilds(GameObject _obj)
    {
        int childCount = _obj.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Indexing by i still works because Destroy removes objects at the end of the frame,
            // so child indices don't shift during the loop.
            Destroy(_obj.transform.GetChild(i).gameObject);
        }
    }
}
