/*
 * Each frame eases the camera toward the car's placeholder object and turns it to look at the car.
 */
using UnityEngine;

public class CameraLogic : MonoBehaviour
{
    public Car car;

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // A factor of deltaTime*10 closes about a tenth of the gap per frame at 100 fps.
        transform.position = Vector3.Lerp(transform.position, car.camPlaceHolder.transform.position, Time.deltaTime * 10);
        Vector3 facing = (car.transform.position - transform.position).normalized;
        transform.forward = Vector3.Lerp( transform.forward, facing, Time.deltaTime * 10);
    }
}
