using UnityEngine;

/// <summary>
/// This class positions the background image in unison with accelerometer.
/// </summary>
public class Background_Tilt : MonoBehaviour
{
    /// <summary>
    /// Float for how much background should be able to shift.
    /// </summary>
    private float distanceMax = 30f;
    /// <summary>
    /// Number of samples we want to use to average the amount of tilt.
    /// </summary>
    private int numSamples = 20;
    /// <summary>
    /// Array for collecting accelerometer samples in x direction.
    /// </summary>
    private float[] arrayX;
    /// <summary>
    /// Array for collecting accelerometer samples in z direction.
    /// </summary>
    private float[] arrayZ;
    /// <summary>
    /// Counter of current array location being modified.
    /// </summary>
    private int counter = 0;
    /// <summary>
    /// boolean of whether nominal z has been set.
    /// </summary>
    private bool nominalZset = false;
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
        //setting distance
        distanceMax *=  ManagerValues.scaleFactor;
        //INITIALIZING ARRAYS
        arrayX = new float[numSamples];
        // Both arrays hold numSamples readings and work as a ring buffer indexed by counter.
        // numSamples must be above zero, or the average divides by zero.
        arrayZ = new float[numSamples];
        //POPULATING ARRAYS
        for (int i = 0; i < numSamples; i++)
        {
            // Seeding every slot with the current reading makes the first average equal that
            // reading, so the background does not slide in from zero.
            arrayX[i] = Input.acceleration.x;
            arrayZ[i] = Input.acceleration.z;
        }
        //let's average an get initial position.
        AverageAndPosition();
    }
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // The new reading must be stored before averaging, so each frame's position includes it.
        UdpateArrays();
        AverageAndPosition();
    }
    /// <summary>
    /// Function to update arrays.
    /// </summary>
    private void UdpateArrays()
    {
        //REPLACING OLD ARRAY VALUES WITH NEW ACCELERATION
        arrayX[counter] = Input.acceleration.x;
        arrayZ[counter] = Input.acceleration.z;
        // Overwrites the oldest sample, giving a moving average over the last 20 frames.
        counter++;
        //CYCLING COUNTER
        if (counter >= numSamples)
            counter = 0;
    }
    /// <summary>
    /// Function to average arrays and change position of background.
    /// </summary>
    private void AverageAndPosition()
    {
        //let's sum the array
        float avgX = 0f;
        // X tilt is negated and Z tilt is not. Each average, roughly in the range -1 to 1, is
        // multiplied by distanceMax, so an average x of 0.5 with distanceMax 30 gives -15.
        float avgZ = 0f;
        for (int i = 0; i < numSamples; i++)
        {
            avgX += arrayX[i];
            avgZ += arrayZ[i];
        }
        //let's get the average
        avgX /= arrayX.Length;
        // Dividing by Length equals dividing by numSamples, since both arrays are sized from it.
        avgZ /= arrayZ.Length;
        //set position
        transform.localPosition = new Vector3(-avgX * (distanceMax),
                    avgZ * distanceMax, transform.localPosition.z);
    }
}
