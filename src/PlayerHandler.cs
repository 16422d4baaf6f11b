/*
 * Singleton manager whose Update calls an empty Inputs method each frame.
 */
using UnityEngine;

public class PlayerHandler : Manager<PlayerHandler>
{
	void Start()
    {

    }

    void Update()
    {
        Inputs();
    }
    void Inputs()
    {

    }
}
