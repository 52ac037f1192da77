/*
 * Places one background tile on start: tiles sit textureWidth apart by placementNumber, offset
 * from the field's left edge, at z 1000.
 */
using UnityEngine;

public class FieldBackground : MonoBehaviour
{
    public int placementNumber;
    public float textureWidth;


    void Start()
    {
        float fieldWidth = FieldCamera.GetWidth();
        transform.localPosition = new Vector3(textureWidth - fieldWidth / 2 + textureWidth * placementNumber, 0, 1000);
    }


    void Update()
    {
    }
}
