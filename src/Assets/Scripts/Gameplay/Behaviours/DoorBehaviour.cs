using UnityEngine;

//Puerta de un bunker: abrirla abre el bunker
public class DoorBehaviour : ActionBehaviourBase
{
    public bool isOpened;

    public override void Initialize(Block b)
    {
        base.Initialize(b);
        //Abierta mientras se genera el mundo, que cierra las puertas despues
        isOpened = true;
    }

    public override void OnFinishAction()
    {
        base.OnFinishAction();
        isOpened = true;

        BunkerZone zone = ((Bunker_Door_Block) block.bHelper).zone;
        zone.OnOpenZone();
        CrossyController.instance.OnFinishAction(this);

        //El jugador esta junto a la puerta: ya ha entrado
        zone.OnEnterBunker();
    }
}
