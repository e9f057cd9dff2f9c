/*
 * Turns EventSystem pointer events on the world view into game input: one active drag pans, two
 * simultaneous drags pinch, the scroll wheel is forwarded, and clicks raycast into the scene to
 * tap the ground, buildings or UFOs. The pointers list is the state shared by the drag callbacks,
 * holding active drags in the order they began. It is emptied on enable and on application pause
 * or resume.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldInput : GuiView, IPointerClickHandler, IDragHandler, IScrollHandler, IBeginDragHandler, IEndDragHandler {

	private struct Pointer {
		public int Id;
		public Vector2 StartPosition;
		public Vector2 Position;
	}

	private List<Pointer> pointers = new List<Pointer>();

	RaycastHit[] Hits = new RaycastHit[10];

	void OnEnable() {
		pointers.Clear();
	}

	void OnApplicationPause(bool paused) {
		pointers.Clear();
	}

	/// <summary>
	/// When a second pointer arrives, the single-finger drag is ended at its last position, so
	/// panning stops as the pinch starts; a drag only begins when the new pointer is the sole one.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData) {
		if (pointers.Count == 1) {
			Game.Instance.WorldInputHandler.DragEnded(pointers[0].Position);
		}
		pointers.Add(new Pointer { Id = eventData.pointerId, StartPosition = eventData.position, Position = eventData.position });
		if (pointers.Count == 1) {
			Game.Instance.WorldInputHandler.DragBegan(pointers[0].Position);
		}
	}

	public void OnDrag(PointerEventData eventData) {
		if (pointers.Count == 1) {
			Game.Instance.WorldInputHandler.Drag(eventData.position);
			var p = pointers[0]; p.Position = eventData.position; pointers[0] = p;
		} else if (pointers.Count == 2) {
			for (var i = 0; i < pointers.Count; ++i) {
				if (pointers[i].Id == eventData.pointerId) {
					var p1 = pointers[i];
					// With exactly two pointers, 1-i picks the other one: index 0 pairs with 1 and
					// 1 with 0.
					var p2 = pointers[1-i];
					// Pointers 100 px apart, with this one moving 10 px away from the other, give
					// 110 - 100 = +10, so spreading yields a positive pinch.
					var newDistance = Vector3.Distance(p1.Position + eventData.delta, p2.Position);
					var oldDistance = Vector3.Distance(p1.Position, p2.Position);
					var delta = newDistance - oldDistance;
					Game.Instance.WorldInputHandler.Pinch(delta);
					p1.Position += eventData.delta;
					pointers[i] = p1;
					break;
				}
			}
		}		
	}

	/// <summary>
	/// If removal leaves one pointer, a fresh drag begins from its last stored position, so panning
	/// resumes without a jump.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {
		if (pointers.Count == 1) {
			Game.Instance.WorldInputHandler.DragEnded(pointers[0].Position);
		}
		for (var i = 0; i < pointers.Count; ++i) {
			var p = pointers[i];
			if (p.Id == eventData.pointerId) {
				pointers.RemoveAt(i); break;
			}
		}
		if (pointers.Count == 1) {
			Game.Instance.WorldInputHandler.DragBegan(pointers[0].Position);
		}
	}

	public void OnPointerClick(PointerEventData eventData) {
		if (!Game.Instance.Ready)
			return;

		if (!eventData.eligibleForClick) 
			return;

		for (var i = 0; i < pointers.Count; ++i) {
			if (eventData.pointerId == pointers[i].Id) {
				var distance = Vector3.Distance(eventData.position, pointers[i].StartPosition);
				// On a 1080 px wide screen the threshold is 1080/20 = 54 px (integer division);
				// moving further counts as a drag, not a tap.
				if (distance > Screen.width / 20) 
					return;
			}
		}

		var ray = Game.Instance.WorldCamera.Camera.ScreenPointToRay(eventData.position);

		// Every hit, up to ten within 1000 units, is processed, so overlapping colliders each
		// receive a tap.
		var count = Physics.RaycastNonAlloc(ray.origin, ray.direction, Hits, 1000f);
		for (var i = 0; i < count; ++i) {
			var hit = Hits[i];
            var layer = hit.collider.gameObject.layer;
			if (layer == Layer.World) {
				Game.Instance.World.Tap(hit.point);
			} else if (layer == Layer.Building) {
				var buildingBehaviour = hit.collider.GetComponentInParent<BuildingBehaviour>();
				if (buildingBehaviour == null) {
					Debug.LogError("Building game object without BuildingBehaviour. Name " + hit.collider.name);
				}
				var buildingSite = hit.collider.GetComponentInParent<BuildingSite>();
				if (buildingSite) {
					buildingSite.PlayTap();
				}
				if (buildingBehaviour) {
					buildingBehaviour.TapBuilding();
					buildingBehaviour.Building.Tap();

					var buildingHud = Gui.Views.BuildingStats.GetBuildingHud(buildingBehaviour.Building);
					buildingHud.Tap();
				}
			} else if (layer == Layer.Ovni) {
				var ufo = hit.collider.GetComponent<Ufo>();
				if (ufo == null) {
					Debug.LogError("GameObject on Ovni layer without Ovni component");
				} else {
					ufo.Hit();
				}
			}
		}
	}
	
	public void OnScroll(PointerEventData eventData) {
		Game.Instance.WorldInputHandler.ScrollWheel(eventData.scrollDelta);
	}

}
