/*
 * Slides a scene on or off screen with a DOTween move and keeps the shared navigation state on
 * CandyBase.instance in step: the previous-scene stack, the matching direction stack,
 * previousWasCover and currentScene. A covering SlideIn pushes the current scene and its
 * direction. SlideOut of a cover pops that scene back as current at once and restores the saved
 * previousWasCover. Each slide blocks interaction when called; HandleSlideInCompleted always
 * releases it, and HandleSlideOutCompleted releases it only when ending a cover.
 */
using UnityEngine;
using DG.Tweening;

namespace Telvanex
{
	public class CandyScene : MonoBehaviour
	{
        public static float     slideDuration = 0.4f;
        public static Ease      slideEaseType = Ease.OutBack;
        public delegate void            CandySceneCovered();
        public delegate void            CandySceneUnCovered();
        /// <summary>
        /// SignalCandySceneCovered fires when a covering slide-in completes.
        /// SignalCandySceneUnCovered fires as soon as SlideOut is called on a cover, not when the
        /// slide ends.
        /// </summary>
        public event CandySceneCovered  SignalCandySceneCovered;
        public event CandySceneCovered    SignalCandySceneUnCovered;

        /// <summary>
        /// _oldPreviousWasCover holds the global previousWasCover from before this scene covered.
        /// _coverSlideOutStarted is true from a SlideOut call until that slide completes.
        /// </summary>
        private bool            _isPrevious;
        public bool               isShowing;
           private bool _oldPreviousWasCover;
           private bool _coverSlideOutStarted;

   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void SlideIn(CandySlideDirection direction, bool isCover = false, float slideDuration = -1.0f, float delay = 0.0f)
		{
           CandyBase.BlockInteraction();
           
           this.gameObject.SetActive(true);

           // Screen size in world units for an orthographic camera. With orthographicSize 5 on a
           // 1080x1920 screen, height is 10 and width is 1080 * 10 / 1920 = 5.625.
           float		    _cameraHeight = Camera.main.orthographicSize * 2.0f;
            float        _cameraWidth = Screen.width * (_cameraHeight / Screen.height);

           Vector3	endPosition = new Vector3(0.0f, 0.0f, 0.0f);

           // Each case first places the scene one screen away on the side it comes from (Up starts
           // at -height, Left at +width) and targets 0 on that axis, keeping the other
           // coordinates.
           switch (direction)
            {
                case CandySlideDirection.Up:
			        this.transform.position	= new Vector3(this.transform.position.x, -_cameraHeight, this.transform.position.z);
			        endPosition = new Vector3(this.transform.position.x, 0.0f, this.transform.position.z);                    
                    break;
                case CandySlideDirection.Down:
                    this.transform.position	= new Vector3(this.transform.position.x, _cameraHeight, this.transform.position.z);
			        endPosition = new Vector3(this.transform.position.x, 0.0f, this.transform.position.z);                    
                    break;
                case CandySlideDirection.Left:
                    this.transform.position	= new Vector3(_cameraWidth, this.transform.position.y, this.transform.position.z);
			        endPosition = new Vector3(0.0f, this.transform.position.y, this.transform.position.z);                    
                    break;
                case CandySlideDirection.Right:
                    this.transform.position	= new Vector3(-_cameraWidth, this.transform.position.y, this.transform.position.z);
			        endPosition = new Vector3(0.0f, this.transform.position.y, this.transform.position.z);                    
                    break;
            }
                        
            // A slideDuration of exactly -1 selects the shared default. The Handle callbacks run
            // when the tween starts playing after the delay and when it completes.
            this.transform.DOMove(endPosition, (slideDuration == -1.0f ? CandyScene.slideDuration : slideDuration), false).SetEase(CandyScene.slideEaseType).SetDelay(delay).OnPlay(() =>
           {
                this.HandleSlideInStarted();
           }).OnComplete(() =>
           {
                this.HandleSlideInCompleted();
           });

           Debug.Log("PREVIOUS STACK 1: " + CandyBase.instance.previousSceneStack.Count);
           Debug.Log("DIRECTION STACK 1: " + CandyBase.instance.previousRevealDirectionStack.Count);

           // This bookkeeping runs at call time, before the tween plays. With the covered scene
           // now on top of the stack, HandleSlideInStarted does not pop it.
           if (isCover)
           {
               CandyBase.instance.previousSceneStack.Push(CandyBase.instance.currentScene);
               CandyBase.instance.currentScene.isShowing = false;
               _oldPreviousWasCover = CandyBase.instance.previousWasCover;
               CandyBase.instance.previousWasCover = true;
               CandyBase.instance.previousRevealDirectionStack.Push(direction);
               CandyBase.instance.HideBanner();
           }

           Debug.Log("PREVIOUS STACK 2: " + CandyBase.instance.previousSceneStack.Count);
           Debug.Log("DIRECTION STACK 2: " + CandyBase.instance.previousRevealDirectionStack.Count);
		}
        
   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void HandleSlideInStarted()
		{
           CandyBase.DebugLog("SlideInStarted");

           // A scene revealed from the stack removes itself and its direction. The stack may be
           // empty, when Back has taken its last scene.
           if (CandyBase.instance.previousSceneStack.Count > 0 && CandyBase.instance.previousSceneStack.Peek() == this)
           {
                CandyBase.instance.previousSceneStack.Pop();
                CandyBase.instance.previousRevealDirectionStack.Pop();
           }
        }
        
   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void HandleSlideInCompleted()
		{
           CandyBase.DebugLog("SlideInCompleted");

           // Skipped once this scene's SlideOut has begun, because that SlideOut has already
           // popped and reactivated the covered scene.
           if (CandyBase.instance.previousWasCover && !_coverSlideOutStarted)
           {
               CandyBase.instance.previousSceneStack.Peek().gameObject.SetActive(false);
               
               if (SignalCandySceneCovered != null)
                SignalCandySceneCovered();
           }

           CandyBase.instance.currentScene = this;
           CandyBase.UnblockInteraction();
           
           isShowing = true;
        }

   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void SlideOut(CandySlideDirection direction, bool isPrevious = false, float slideDuration = -1.0f, float delay = 0.0f)
		{
			CandyBase.BlockInteraction();

			_isPrevious				= isPrevious;

           _coverSlideOutStarted = true;

           float		_cameraHeight          = Camera.main.orthographicSize * 2.0f;
            float        _cameraWidth = Screen.width * (_cameraHeight / Screen.height);
           Vector3	    endPosition         = new Vector3(0.0f, 0.0f, 0.0f);

           switch (direction)
           {
                case CandySlideDirection.Up:
			        endPosition = new Vector3(this.transform.position.x, _cameraHeight, this.transform.position.z);
                    break;
                case CandySlideDirection.Down:
			        endPosition = new Vector3(this.transform.position.x, -_cameraHeight, this.transform.position.z);
                    break;
                case CandySlideDirection.Left:
			        endPosition = new Vector3(-_cameraWidth, this.transform.position.y, this.transform.position.z);
                    break;
                case CandySlideDirection.Right:
			        endPosition = new Vector3(_cameraWidth, this.transform.position.y, this.transform.position.z);
                    break;
            }

            this.transform.DOMove(endPosition, (slideDuration == -1.0f ? CandyScene.slideDuration : slideDuration), false).SetEase(CandyScene.slideEaseType).SetDelay(delay).OnPlay(() =>
            {
                this.HandleSlideOutStarted();
            }).OnComplete(() =>
            { 
                this.HandleSlideOutCompleted(); 
            });
            
            // The direction is pushed now and the scene itself in HandleSlideOutCompleted, so a
            // later SlideIn of this scene finds both on top and pops them together.
            if (_isPrevious)
            {
                CandyBase.instance.previousRevealDirectionStack.Push(direction);
            }

           Debug.Log("PREVIOUS STACK 3: " + CandyBase.instance.previousSceneStack.Count);
           Debug.Log("DIRECTION STACK 3: " + CandyBase.instance.previousRevealDirectionStack.Count);

           // The swap restores the value saved in SlideIn. For example, if previousWasCover was
           // false before the cover, SlideIn set it to true; here it returns to false, and
           // _oldPreviousWasCover becomes true for HandleSlideOutCompleted.
           if (CandyBase.instance.previousWasCover)
           {
               CandyBase.instance.currentScene = CandyBase.instance.previousSceneStack.Pop();

               CandyBase.instance.currentScene.gameObject.SetActive(true);

               bool     _tempBool = _oldPreviousWasCover;
               _oldPreviousWasCover = CandyBase.instance.previousWasCover;
               CandyBase.instance.previousWasCover = _tempBool;

               if (SignalCandySceneUnCovered != null)
                SignalCandySceneUnCovered();
           }

           Debug.Log("PREVIOUS STACK 4: " + CandyBase.instance.previousSceneStack.Count);
           Debug.Log("DIRECTION STACK 4: " + CandyBase.instance.previousRevealDirectionStack.Count);
		}
        
   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void HandleSlideOutStarted()
		{
           CandyBase.DebugLog("SlideOutStarted");
		}

   ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public virtual void HandleSlideOutCompleted()
		{
           CandyBase.DebugLog("SlideOutCompleted");

			if (_isPrevious)
			{
				CandyBase.instance.previousSceneStack.Push(this);
			}
			
			isShowing = false;

			this.gameObject.SetActive(false);

           // Runs only after a cover's slide-out. It pops the direction the covering SlideIn
           // pushed, marks the revealed scene showing, releases interaction, restores the banner,
           // and clears the flag so a later slide-out does not repeat this.
           if (_oldPreviousWasCover)
           {
               CandyBase.instance.previousRevealDirectionStack.Pop();
               CandyBase.instance.currentScene.isShowing = true;
               CandyBase.UnblockInteraction();
               CandyBase.instance.ShowBanner();
               _oldPreviousWasCover = false;
           }

           _coverSlideOutStarted = false;
        }
	}
}
