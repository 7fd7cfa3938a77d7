using UnityEngine;

/// <summary>
/// Editor-only markers: each child of this object is drawn as a coloured spawn gizmo.
/// </summary>
public class ShowPointPos : MonoBehaviour
{
    public enum SpawnType
    {
        TRUNK,
        BRANCH
    };
    private enum SpawnPointType
    {
        NORMAL_ENEMY,
        SPECIAL_ENEMY,
        BOSS,
        PLAYER
    };

    public SpawnType _type;
    private SpawnPointType _spawnType;

    //Show all the spawn point
    void OnDrawGizmos()
    {
        //Draw each spawn point
        foreach (Transform child in transform)
        {
            Gizmos.color = new Color(1, 1, 1, 1);
            _spawnType = SpawnPointType.NORMAL_ENEMY;

            //If name contain "enemy", change the color to white,  contain "special" change color to cyan
            //contain "boss" change color to red
            if (child.gameObject.name.Contains("enemy"))
            {
                _spawnType = SpawnPointType.NORMAL_ENEMY;
            }
            else if (child.gameObject.name.Contains("special"))
            {
                _spawnType = SpawnPointType.SPECIAL_ENEMY;
            }
            else if (child.gameObject.name.Contains("boss"))
            {
                _spawnType = SpawnPointType.BOSS;
            }
            else if (child.gameObject.name.Contains("player"))
            {
                _spawnType = SpawnPointType.PLAYER;
            }

            // _spawnType is reset per child, so a child whose name matches none of the words
            // is drawn white.
            switch (_spawnType)
            {
                case SpawnPointType.NORMAL_ENEMY:
                    Gizmos.color = new Color(1, 1, 1, 1);
                    break;
                case SpawnPointType.SPECIAL_ENEMY:
                    Gizmos.color = new Color(0, 1, 1, 1);
                    break;
                case SpawnPointType.BOSS:
                    Gizmos.color = new Color(1, 0, 0, 1);
                    break;
                case SpawnPointType.PLAYER:
                    Gizmos.color = new Color(0, 1, 0, 1);
                    break;
                default:
                    Gizmos.color = new Color(1, 1, 1, 1);
                    break;
            }

            //Draw a sphere in somewhere, radius is 0.3f
            Vector3 cubeSize = new Vector3(1, 1, 1);
            float radius = 0.3f;
            // Branch points draw as 0.3 radius spheres; trunk points draw as unit cubes.
            if (_type == SpawnType.BRANCH)
            {
                Gizmos.DrawSphere(child.position, radius);
            }
            else
            {
                Gizmos.DrawCube(child.position, cubeSize);
            }
        }
    }
	
}
