/*
 * Shows a trembling purchase star over the current ride while that ride's product is not yet
 * bought. InitBuyStar finds the entry whose Attraction matches the ride, moves the star's parent
 * there, and hides the star if BillingManager reports the product as owned. A click opens the buy
 * dialogue and freezes the game with Time.timeScale 0. PurchaseClosed and Deactive set the time
 * scale back to 1, and Purchase changes the ride's skin.
 */
using System;
using Carusel;
using DG.Tweening;
using OBTAVEL.IAP;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace Carusel
{
	public class BuyStar : MonoBehaviour
	{
		[SerializeField] private BuyButtonDialogue bbd = default;
		[SerializeField] private BuyStarPosition[] starPosition = default;
		[SerializeField] private ParticleSystem _ps = default;
		[SerializeField] private ParticleSystem _smoke = default;
		
		public float trembleDelay = default;
		
		private BuyStarPosition currentStar = default;
		private BaseCarousel currentCarusel= default;

		private Transform _root = default;
		private Animator _anim = default;

		/// <summary>
		/// Lets one click open one dialogue; InitBuyStar and PurchaseClosed allow clicks again.
		/// </summary>
		private bool isTap = default;

		[Serializable]
		private struct BuyStarPosition
		{
			public Attraction type;
			public Products product;
			public Vector3 position;
			public SortingLayer sortingLayer;
		}

		private void Awake()
		{
			isTap = true;
			_root = transform.parent;
			_anim = GetComponent<Animator>();
		}

		private void OnMouseDown()
		{
			if (!isTap)
			{
				return;
			}
			
			isTap = false;
			Time.timeScale = 0;

			bbd.OpenDialogue(currentStar.product);
		}

		public void PlatParticle()
		{
			_ps.Play();
			OBTAVEL.Audio.AudioControllerBase.Play("bell").Pitch(UnityEngine.Random.Range(0.95f,1.05f)).Start();
		}
		
		public void InitBuyStar(BaseCarousel carousel)
		{
			isTap = true;

			// If no entry matches, currentStar keeps the previous ride's entry and the root does
			// not move.
			for (int i = 0; i < starPosition.Length; i++)
			{
				if (starPosition[i].type == carousel.Name)
				{
					currentStar = starPosition[i];
					_root.position = currentStar.position;
					
					break;
				}
			}

			currentCarusel = carousel;

			if (BillingManager.IsProductPurchased(currentStar.product))
			{
				gameObject.SetActive(false);
			}
			else
			{
				gameObject.SetActive(true);
				_anim.Play("tremble");
			}


		}

		public void Deactive()
		{
			Time.timeScale = 1;
			gameObject.SetActive(false);
		}

		public void Purchase()
		{
			_smoke.Play();
			currentCarusel.ChangeSkin();
			gameObject.SetActive(false);
		}

		public void PurchaseClosed()
		{
			Time.timeScale = 1;
			isTap = true;
			_anim.Play("tremble");
		}
	}
}
