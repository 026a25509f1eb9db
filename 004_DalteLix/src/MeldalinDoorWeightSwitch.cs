/*
 * Slides a door object between its rest position and two offsets, depending on how many tinies
 * stand on the switch and how high they are stacked. Tinies are tracked through OnTargetAdded and
 * OnTargetRemoved. Each frame meldalinUpdate counts the stack on the first tiny in the list. A
 * tall enough stack moves the door toward the full-open offset, any smaller group moves it toward
 * the partial offset, and an empty switch moves it back to rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeldalinDoorWeightSwitch : MeldalinActor<BrainBase>
{
    public GameObject door;
    /// <summary>
    /// Stack height, counting the bottom tiny, at which the full-open offset is used.
    /// </summary>
    public int nbrTiniesStackedToOpenDoor;
    public float doorSpeed;
    /// <summary>
    /// Both offsets are added to the door position captured in build, not to its current position.
    /// </summary>
    public Vector2 distanceToMoveDoorFullOpen;
    public Vector2 distanceToMoveDoorNotFullOpen;
    int nbrTiniesStacked;
    bool canTryOpenDoor;

    /// <summary>
    /// Only entries that cast to BrainCritterTiny are added here; other brains log an error and are
    /// skipped.
    /// </summary>
    List<BrainCritterTiny> tiniesOn = new List<BrainCritterTiny>();
    Vector2 initialPositionDoor;
    public bool HasTinyOn { get { return tiniesOn.Count > 0; } }

    #region init
    protected override void build()
    {
        base.build();
        if (null == door) Debug.LogError("no door ref ?", this);
        else initialPositionDoor = door.transform.position;
        // Stays false until a tiny arrives. It is reset only once the closing door is back at
        // rest, and meldalinUpdate idles until then.
        canTryOpenDoor = false;
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        BrainCritterTiny tiny = brain as BrainCritterTiny;
        if (null == tiny)
        {
            Debug.LogError("not a tiny given ? brain=" + brain, brain);
            return;
        }
        tiniesOn.Add(tiny);
        canTryOpenDoor = true;
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);
        BrainCritterTiny tiny = brain as BrainCritterTiny;
        if (null == tiny)
        {
            Debug.LogError("not a tiny given ? ", this);
            return;
        }

        tiniesOn.Remove(tiny);
    }
    #endregion
    #region runtime

    protected override void meldalinUpdate()
    {


        base.meldalinUpdate();
        if (!canTryOpenDoor) return;

        // Get the number of stacked tinies


        if (HasTinyOn)
        {
            KappaToStack toStackCapacity = tiniesOn[0].GetConcreteCapacityOfType<KappaToStack>();
            // Example: two tinies on top of the first one gives AboveEntitiesCount 2, so 3 are
            // counted.
            nbrTiniesStacked = toStackCapacity.AboveEntitiesCount() + 1; // AllStates + themselves
            Debug.Log("NBR TINIES: " + nbrTiniesStacked);
        }
        else nbrTiniesStacked = 0;

        // Open the door only if there is enough tinies
        if (nbrTiniesStacked >= nbrTiniesStackedToOpenDoor)
        {
            // Example: with a threshold of 3, a stack of 3 or more heads for the full-open offset.
            Debug.Log("FULL OPEN");
            // MoveTowards advances at most Time.deltaTime * doorSpeed per frame, for example about
            // 0.033 units at speed 2 and 60 frames per second.
            door.transform.position = Vector3.MoveTowards(door.transform.position, initialPositionDoor + distanceToMoveDoorFullOpen, Time.deltaTime * doorSpeed);
        }
        else if (nbrTiniesStacked < nbrTiniesStackedToOpenDoor && tiniesOn.Count != 0)
        {
            Debug.Log("NOT FULL OPEN");
            // A partial stack moves toward the smaller offset; the door can also move back toward
            // it from full open.
            door.transform.position = Vector2.MoveTowards(door.transform.position, initialPositionDoor + distanceToMoveDoorNotFullOpen, Time.deltaTime * doorSpeed);
        }

        else if (tiniesOn.Count == 0)
        {
            Debug.Log("CLOSE");
            door.transform.position = Vector3.MoveTowards(door.transform.position, initialPositionDoor, Time.deltaTime * doorSpeed);
            // MoveTowards returns the target exactly once it is within one step, so this equality
            // is reached and updates stop until the next tiny arrives.
            if ((Vector2)door.transform.position == initialPositionDoor) { canTryOpenDoor = false; }
        }
    }
    #endregion
    #region actions
    /// <summary>
    /// The switch reacts only to tinies entering and leaving, and any brain is accepted as a
    /// target.
    /// </summary>
    protected override void ActOn(BrainBase brain) { }
    protected override bool CanActOn(BrainBase brain) { return true; }
    #endregion
}
