using UnityEngine;

/// <summary>
/// While a tiny hangs on, the door slides toward one of two offsets chosen by that tiny's circus
/// count. Otherwise it slides back home.
/// </summary>
public class OisterDoorPulley : OisterAttachmentPoint
{
    public Transform door;
    public Vector2 distanceToMoveDoorFullOpen; //distance it must reach when the door is fully opened.
    public Vector2 distanceToMoveDoorNotFullOpen; //distance it must reach when not enough tiny swing to open the door.
    public int NbrTinyToOpenDoor; //number of tiny we need to make the door reach the fullopen reess. 

    public float doorSpeed; //movment speed of the door

    Vector2 doorDestination;
    int circusCount;
    Vector2 initialPositionDoor; //ref of the initial position of the door in the scene to know where the door will be. 

    KappaToSwing brainSwing;
    bool canCheckHooked;

    protected override void build()
    {
        base.build();
        // The home position is captured once, and both offsets are relative to it.
        initialPositionDoor=door.transform.position;
    }
    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        // Checking stops once the door is back home, and restarts on the next interaction.
        if (canCheckHooked)
        {
            if (brainSwing.Hooked() && circusCount >= NbrTinyToOpenDoor)
            {
                doorDestination = initialPositionDoor + distanceToMoveDoorFullOpen;
                door.position = Vector3.MoveTowards(door.transform.position, doorDestination, Time.deltaTime * doorSpeed);
            }
            else if (brainSwing.Hooked() && circusCount < NbrTinyToOpenDoor)
            {
                doorDestination = initialPositionDoor + distanceToMoveDoorNotFullOpen;
                door.position = Vector3.MoveTowards(door.transform.position, doorDestination, Time.deltaTime * doorSpeed);
            }
            else if (!brainSwing.Hooked())
            {
                doorDestination = initialPositionDoor;
                door.transform.position = Vector3.MoveTowards(door.transform.position, doorDestination, Time.deltaTime * doorSpeed);
                // MoveTowards lands exactly on its target, and Vector2 equality tolerates tiny
                // differences, so this check ends.
                if ((Vector2)door.transform.position== initialPositionDoor)
                {
                    canCheckHooked = false;
                }
            }
        }
    }
    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        base.StartInteraction(brain, actionUid);
        // Read once here. Only the latest hooking brain is tracked, and count changes while
        // hanging go unseen.
        circusCount= brain.GetConcreteCapacityOfType<KappaCircusProxy>().Count();
        brainSwing = brain.GetConcreteCapacityOfType<KappaToSwing>();
        canCheckHooked = true;
    }
    protected override void drawGiz()
    {
        base.drawGiz();
        Gizmos.color = Color.red;
        Gizmos.DrawLine(door.position, doorDestination);
    }

}
