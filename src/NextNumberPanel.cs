/*
 * UI panel whose setColor tints its number text and icon together.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextNumberPanel : MonoBehaviour
{
    [SerializeField] public Text number;
    [SerializeField] Image icon;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setColor(Color col)
    {
        number.color = col;
        icon.color = col;
    }

}
