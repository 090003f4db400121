/*
 * Slides two scene objects named topStrip and bottomStrip between saved starting positions and
 * marked destination positions, reversing direction on each use. On first use it creates an
 * original marker beside each destination at the strip's current position, then reads the local
 * positions of both markers. A static toggle shared by all instances chooses the direction.
 * Scheduled calls mark the strips as changed and are aborted when each move ends.
 */
using UnityEngine;
using System;
using UnityHelpers;
using ExtensionMethods;

[System.Serializable]
public class EnemyCommandTogglMovieStrips : EnemyCommand {

  /// <summary>
  /// Shared by all instances: false moves the strips to their destinations, true moves them back to
  /// their originals.
  /// </summary>
  static bool toggle = false;
  public static string CommandName() { return "ToggleMovieStrips"; }

  protected override EnemyCommand InitClone(EnemyCommand other) {
    return other;
  }

  public override void StartCommand(Enemy enemy)
  {
    base.StartCommand(enemy);

    GameObject topStrip = GameObject.Find("topStrip");
    GameObject bottomStrip = GameObject.Find("bottomStrip");

    GameObject topStripParent = topStrip.transform.parent.gameObject;
    GameObject bottomStripParent = bottomStrip.transform.parent.gameObject;

    GameObject destinationTopObject = topStripParent.FindGameObjectWithNameInChilds("destination");
    GameObject destinationBottomObject = bottomStripParent.FindGameObjectWithNameInChilds("destination");
    GameObject originalTopObject = topStripParent.FindGameObjectWithNameInChilds("original");
    GameObject originalBottomObject = bottomStripParent.FindGameObjectWithNameInChilds("original");

    // Markers are created only when both are missing. Each is a copy of the destination object
    // under the same parent, placed at the strip's current world position.
    if(originalTopObject == null && originalBottomObject == null) {
			originalTopObject = UnityEngine.Object.Instantiate(destinationTopObject) as GameObject;
			originalTopObject.transform.parent = destinationTopObject.transform.parent;
			originalTopObject.transform.position = topStrip.transform.position;
			originalTopObject.name = "original";
			
			originalBottomObject = UnityEngine.Object.Instantiate(destinationBottomObject) as GameObject;
			originalBottomObject.transform.parent = destinationBottomObject.transform.parent;
			originalBottomObject.transform.position = bottomStrip.transform.position;
			originalBottomObject.name = "original";
    }
    Vector3 destinationTop = destinationTopObject.transform.localPosition;
    // Looks the bottom destination up again by name, under the same parent as
    // destinationBottomObject.
    Vector3 destinationBottom = bottomStrip.transform.parent.gameObject.FindGameObjectWithNameInChilds("destination").transform.localPosition;
    Vector3 originalTop = originalTopObject.transform.localPosition;
    Vector3 originalBottom = originalBottomObject.transform.localPosition;
    
		if((bool)topStrip && (bool)bottomStrip) {
		  // Each schedule marks its strip changed for SwitchNavigator and is aborted by the final
		  // call of that strip's move sequence.
		  Schedule sch1 = new Schedule(new Call(() => {
				SwitchNavigator.MarkAsChangedRecursive(topStrip);
				}
			));
		  Schedule sch2 = new Schedule(new Call(() => {
				SwitchNavigator.MarkAsChangedRecursive(bottomStrip);
				}
			));			
	
			ActionEase move1=null, move2=null;

			// Moving back eases in exponentially and moving out eases out exponentially, both over
			// 2 seconds.
			if(toggle) {
			  move1 = new EaseExponentialIn(new MoveLocalTo(originalTop, 2f, true));
			  move2 = new EaseExponentialIn(new MoveLocalTo(originalBottom, 2f, true));		
			}
			else {
			  move1 = new EaseExponentialOut(new MoveLocalTo(destinationTop, 2f, true));
			  move2 = new EaseExponentialOut(new MoveLocalTo(destinationBottom, 2f, true));
			}
			// Flipped as soon as the moves are built, so the next command reverses direction even
			// if this move is still running.
			toggle = !toggle;

			sch1.Start(topStrip);
			sch2.Start(bottomStrip);
			
			new Sequence( new FiniteTimeAction[] {
				move1,
				new Call( () => { sch1.Abort(); }
			)}).Start(topStrip);
			
			new Sequence( new FiniteTimeAction[] {
				move2,
				new Call( () => { sch2.Abort(); }
			)}).Start(bottomStrip);
		}
		
		// Completes immediately while the strips keep moving.
		isDone = true;
  }
  
  public override void FixedUpdate()
  {
    
  }
}
