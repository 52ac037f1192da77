/*
 * Sets up the 2D physics layers of the battle field and gives static access to their ids. Awake
 * looks up the Ally, Enemy and two attack-collider layers by name and turns off collisions between
 * pairs that must not interact, including everything against the Puzzle layer. Start sizes the
 * field rectangle returned by GetAreaRect from the camera width.
 */
using UnityEngine;

public class Field : SingletonMonoBehaviour<Field>
{
    private Rect area;

    private int layerIdAlly;
    private int layerIdEnemy;

    private int layerIdAttackColliderAlly;
    private int layerIdAttackColliderEnemy;

    public static int LayerIdAlly
    {
        get
        {
            return Instance.layerIdAlly;
        }
    }

    public static int LayerIdEnemy
    {
        get
        {
            return Instance.layerIdEnemy;
        }
    }

    public static int LayerIdAttackColliderAlly
    {
        get
        {
            return Instance.layerIdAttackColliderAlly;
        }
    }


    public static int LayerIdAttackColliderEnemy
    {
        get
        {
            return Instance.layerIdAttackColliderEnemy;
        }
    }

    void Awake()
    {
        // NameToLayer returns -1 for a layer name that isn't defined in the project's layer
        // settings.
        layerIdAlly = LayerMask.NameToLayer("Ally");
        layerIdEnemy = LayerMask.NameToLayer("Enemy");
        layerIdAttackColliderAlly = LayerMask.NameToLayer("AttackColliderAlly");
        layerIdAttackColliderEnemy = LayerMask.NameToLayer("AttackColliderEnemy");

        // Calls with two arguments use the default ignore of true, the same as the explicit calls.
        // As a result, units never collide with their own side, and attack colliders touch neither
        // each other nor their own side's units, so only contacts across sides remain.
        Physics2D.IgnoreLayerCollision(layerIdAlly, layerIdAlly);
        Physics2D.IgnoreLayerCollision(layerIdEnemy, layerIdEnemy);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderAlly"), LayerMask.NameToLayer("AttackColliderAlly"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderAlly"), LayerMask.NameToLayer("AttackColliderEnemy"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderEnemy"), LayerMask.NameToLayer("AttackColliderEnemy"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderEnemy"), LayerMask.NameToLayer("Enemy"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderAlly"), LayerMask.NameToLayer("Ally"));
        Physics2D.IgnoreLayerCollision(layerIdAlly, LayerMask.NameToLayer("Puzzle"));
        Physics2D.IgnoreLayerCollision(layerIdEnemy, LayerMask.NameToLayer("Puzzle"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderAlly"), LayerMask.NameToLayer("Puzzle"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AttackColliderEnemy"), LayerMask.NameToLayer("Puzzle"));

    }


    void Start()
    {
        float fieldWidth = FieldCamera.GetWidth();
        // Rect takes x, y, width, height: it starts at the field's left edge at y 200, spans half
        // the field width and is 300 high; a 1000-wide field gives x -500 and width 500.
        area = new Rect(-fieldWidth / 2, 200, fieldWidth / 2, 300);

        Debug.Log("Field Visible Width=" + fieldWidth);
    }


    void Update()
    {
    }



    public static Rect GetAreaRect()
    {
        return Instance.area;
    }
}
