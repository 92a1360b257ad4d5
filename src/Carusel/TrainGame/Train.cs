/*
 * Drives one train car back and forth along x between two end points, through Move called with the
 * current force. At an end the body turns 180 degrees, the car is snapped onto the end point and
 * its direction flips. The car and its rider also change sorting layer: back on one leg, middle on
 * the other. Near the rotate points the holder tilts by 3 degrees and elsewhere it eases back to
 * level. ResetPosition restores the state captured in Awake.
 */
using DG.Tweening;
using UnityEngine;

namespace Carusel.TrainGame
{
    public class Train : MonoBehaviour
    {
        [SerializeField] private Transform leftEndPoint;
        [SerializeField] private Transform rightEndPoint;

        [SerializeField] private Transform leftRotatePoint;
        [SerializeField] private Transform rightRotatePoint;

        [SerializeField] private Transform mainBody;
        [SerializeField] private Transform door;

        [SerializeField] private ParticleSystem _ps;

        [HideInInspector] public TrainCharacter customer;
        public Transform customerPlace;

        private SortingLayerChanger slc;
        public enum TrainType
        {
            TRAIN,
            WAGON
        }

        [SerializeField] public TrainType trainType;

        private int direction;

        private Animator anim;
        private Vector3 originPosition;

        /// <summary>
        /// Index 0 is the unturned body and index 1 is turned 180 degrees around y. Move picks one
        /// at each end.
        /// </summary>
        public static Quaternion[] rotateTrain = new Quaternion[]
        {
            Quaternion.Euler(Vector3.zero), Quaternion.Euler(Vector3.up * 180f)
        };

        /// <summary>
        /// Tilts of +3 and -3 degrees around z, then level; index 2 is the resting rotation.
        /// </summary>
        public static Quaternion[] rotateHolder = new Quaternion[]
        {
            Quaternion.Euler(Vector3.forward * 3), Quaternion.Euler(Vector3.back * 3),
            Quaternion.Euler(Vector3.zero),
        };

        private void Awake()
        {
            // Saved so ResetPosition can return the car to where the scene placed it.
            originPosition = transform.localPosition;
            anim = mainBody.GetComponent<Animator>();
            slc = GetComponent<SortingLayerChanger>();
            // Translate uses Vector3.left times direction, so direction 1 moves toward negative
            // local x and -1 the other way.
            direction = 1;
        }

        public void SetCustomer(TrainCharacter character)
        {
            // Cars with a door slide it shut and play the door sound, and cars without one play
            // the sitting sound instead.
            if (door != null)
            {
                door.DOLocalMoveX(0.25f, 0.5f);
                OBTAVEL.AudioController.PlaySound("train_close_door", OBTAVEL.StreamGroup.FX);
            }
            else
                OBTAVEL.AudioController.PlaySound("train_papa_sit", OBTAVEL.StreamGroup.FX);
            customer = character;
        }

        public void ResetPosition()
        {
            transform.localPosition = originPosition;
            transform.rotation = rotateHolder[2];
            direction = 1;
            mainBody.transform.rotation = Quaternion.Euler(Vector3.zero);
            slc.ChanageSortingLayer(SortingLayer.MIDDLE);
        }

        public void Move(float _moveForce)
        {
            // The bounds are checked before moving, so an overshoot is snapped back onto the end
            // point and the Translate below already heads the other way.
            if (transform.position.x < leftEndPoint.position.x)
            {
                mainBody.localRotation = rotateTrain[1];
                transform.position = leftEndPoint.position;
                direction = -1;
                slc.ChanageSortingLayer(SortingLayer.BACK);
                if (customer != null) customer.slcs.ChanageSortingLayer(SortingLayer.BACK);
            }
            else if (transform.position.x > rightEndPoint.position.x)
            {
                mainBody.localRotation = rotateTrain[0];
                transform.position = rightEndPoint.position;
                direction = 1;
                slc.ChanageSortingLayer(SortingLayer.MIDDLE);
                if (customer != null) customer.slcs.ChanageSortingLayer(SortingLayer.MIDDLE);
            }

            // Lerp with deltaTime * 5 covers about a twelfth of the remaining turn per frame at 60
            // fps, so tilts ease in. The snaps to rotateHolder[0] happen just after leaving an
            // end, where the car has just turned.
            if (direction == 1)
            {
                if (transform.position.x > rightRotatePoint.position.x)
                    transform.rotation = rotateHolder[0];
                else if (transform.position.x < leftRotatePoint.position.x)
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotateHolder[1], Time.deltaTime * 5f);
                else
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotateHolder[2], Time.deltaTime * 5f);
            }
            else
            {
                if (transform.position.x > rightRotatePoint.position.x)
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotateHolder[1], Time.deltaTime * 5f);
                else if (transform.position.x < leftRotatePoint.position.x)
                    transform.rotation = rotateHolder[0];
                else
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotateHolder[2], Time.deltaTime * 5f);
            }

            // Only the locomotive emits smoke, two particles per Move call.
            if (trainType == TrainType.TRAIN)
                _ps.Emit(2);

            // A force of 2 or more plays the animation at full speed, and force 1 gives 0.5.
            anim.SetFloat("TrainSpeed", Mathf.Clamp01(_moveForce * 0.5f));

            // Distance scales with force and frame time, e.g. force 4 at 60 fps moves about 0.067
            // units per frame.
            transform.Translate(Vector3.left * _moveForce * Time.deltaTime * direction);
        }

        public void StopAnimation()
        {
            anim.SetFloat("TrainSpeed", 0f);
        }


        public void PlaySmoke()
        {
            if (trainType == TrainType.TRAIN)
                _ps.Play();
        }
    }
}
