/*
 * Extends the NGUI drag-and-drop item so an icon carries two commands: dropping it on a
 * DropContainer runs Command with that container's Slot_Index, and dropping it anywhere else runs
 * CmdEmpty. While a drag is active, every DropContainer under the drag root is shown and the
 * icon's starting parent is hidden. Release hides the containers again and shows the parent,
 * except when CmdEmpty ran. With cloneOnDrag set, StartDragging hands the touch to a copy; the
 * copy gets both commands, handles the release and is destroyed afterwards.
 */
using UnityEngine;

public class DropContainer : UIDragDropContainer
{
	/// <summary>
	/// Command receives this index when an icon is dropped on this container or on any of its
	/// children.
	/// </summary>
	public int Slot_Index;
}

public class IconDrop : UIDragDropItem
{
	public Cmd Command
	{
		get { return _cmd; }
		set { _cmd = value; }
	}

	public Cmd CmdEmpty
	{
		get { return _cmd_empty; }
		set { _cmd_empty = value; }
	}
	
	Cmd _cmd;
	Cmd _cmd_empty;
	/// <summary>
	/// Parent of the icon, captured at drag start before the base class moves it, so release can
	/// show it again.
	/// </summary>
	Transform parent;

	public override void StartDragging()
	{
		if (!interactable) return;

		if (!mDragging)
		{
			{
				if (cloneOnDrag)
				{
					mPressed = false;

					// Instantiate the dragged object
					GameObject go = NGUITools.AddChild(transform.parent.gameObject, gameObject);
					go.transform.localPosition = transform.localPosition;
					go.transform.localRotation = transform.localRotation;
					go.transform.localScale = transform.localScale;
					UIButtonColor color = go.GetComponent<UIButtonColor>();
					if (color != null) color.defaultColor = GetComponent<UIButtonColor>().defaultColor;

					if (mTouch != null && mTouch.pressed == gameObject)
					{
						// Set the touch's current object to the clone
						mTouch.current = go;

						// Transfer the press/drag/last-hover state to the clone
						mTouch.pressed = go;
						mTouch.dragged = go;
						mTouch.last = go;
					}

					// Skip the press and drag event on this object
					IconDrop item = go.GetComponent<IconDrop>();
					item.mTouch = mTouch;
					item.mPressed = true;
					item.mDragging = true;
					
					
					item.Start();
					item.OnDragDropStart();

					// The commands are copied because the clone, not this object, handles the
					// release.
					item.Command = Command;
					item.CmdEmpty = CmdEmpty;

					if (UICamera.currentTouch == null) UICamera.currentTouch = mTouch;

					// The original gives up the touch and receives OnPress and OnHover false,
					// which clears its pressed and hover state while the clone drags.
					mTouch = null;
					UICamera.Notify(gameObject, "OnPress", false);
					UICamera.Notify(gameObject, "OnHover", false);
				}
				else
				{
					mDragging = true;
					OnDragDropStart();
				}
			}
		}
	}

	protected override void OnDragDropStart()
	{
		parent = mTrans.parent;
		base.OnDragDropStart();

		Camera cam = UICamera.currentCamera;
		// Snaps the icon to the touch point, converted from screen to world space through the
		// current UI camera.
		Vector3 pos = cam.ScreenToWorldPoint(mTouch.pos);		
		mTrans.position = pos;

		// When cloning, the clone was added under the original's parent, so hiding that parent
		// also hides the original during the drag.
		parent.gameObject.SetActive(false);
		
		// If we have a scroll view on the list, disable it so it doesn't interfere with the drag
		if (mDragScrollView != null && mDragScrollView.scrollView != null)
		{
			mDragScrollView.scrollView.Press(false);
		}

		if(UIDragDropRoot.root!=null)
		{
			// The true argument includes inactive objects, so hidden containers are found and
			// shown as drop targets.
			DropContainer[] containers = UIDragDropRoot.root.GetComponentsInChildren<DropContainer>(true);
			for(int i=0; i< containers.Length; i++)
			{
				containers[i].gameObject.SetActive(true);
			}
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		// Make sure the collider is enabled
		if (mButton != null)
		{
			mButton.isEnabled = true;
		}
		else if (mCollider != null)
		{
			mCollider.enabled = true;
		}
		else if (mCollider2D != null)
		{
			mCollider2D.enabled = true;
		}

		// Find the container under the touch
		DropContainer container = surface ? NGUITools.FindInParents<DropContainer>(surface) : null;

		// Dropped outside any slot: when CmdEmpty is set it runs and the parent stays hidden after
		// this branch; otherwise the parent is shown again.
		if (container == null)
		{
			LOG.dev("empty container", "INFO");
			if (_cmd_empty != null)
            {
				_cmd_empty.Execute();
			}
			else
			{
				parent.gameObject.SetActive(true);
			}

			mPressed = false;
		}
		else
		{
			// Example: a drop on a container with Slot_Index 3 calls Command.Execute(3). The
			// parent is shown again whether or not Command is set.
			if (_cmd != null)
			{
				int index = container.Slot_Index;
				_cmd.Execute(index);
			}
			parent.gameObject.SetActive(true);

			mPressed = false;
		}

		// Notify the widget of the drop event
		if (!cloneOnDrag)
			OnDragDropEnd();
		else NGUITools.Destroy(gameObject);

		// Hides every DropContainer again, so slots are visible only while a drag is active.
		if(UIDragDropRoot.root != null)
		{
			DropContainer[] containers = UIDragDropRoot.root.GetComponentsInChildren<DropContainer>(true);
			for(int i=0; i< containers.Length; i++)
			{
				containers[i].gameObject.SetActive(false);
			}
		}

	}
}
