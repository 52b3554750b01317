using UnityEngine;
using System.Collections;
using System;

public class ShakerScript : MonoBehaviour
{
	private static System.Random R;
	public double RotateAmountX;
	public double RotateAmountY;
	public double RotateAmountZ;
	public double PositionAmountX;
	public double PositionAmountY;
	public double PositionAmountZ;
	private int _nextSign;
	private double _nextNumber;
	public float TotalShakeTime;
	public float ShakeFrequency;
	private Vector3 targetPosition;
	private Vector3 targetRotation;
	//cark devriyor oldugu halde , pozisyonu degistirmeden lerp yapýnca düz bir çizgi gidiyor gözüküyor.
	//olmasý gerekende çizgi gidiyor gözükmemesi gerekiyor. sadece dönüyor olmasý gerekiyor.
	//bunu düzeltmek için , SmoothRotateTime ve SmoothPosTime varýyor. SmoothPosTime hoþ gözüküyor. (pozisyon hafif sekiyor ve düzene giriyor.)
	//SmoothRotateTime gerek deðil . genelde SmoothPosTime deðerini dönüþ için de kullanýyorum.
	public float SmoothRotateTime;
	public float SmoothPosTime;
	
	public bool isShakeActive;//eðer shake durumu kullanýlýyorsa 
	public bool isCoroutineStarted;//bir shake baþlatýldýysa , farklý bir shake baþlatýldýðýnda Eski shaker'ýn coroutine'ý durduruluyyor.

	private float minX;
	private float maxX;
	private float cameraHalfWidth;
	public Transform trans;
	public float ControlAmountTime;

	public int Priority;//yüksek oldugunda , dusuk oncelikli shake deðiþimi yapamýyor. Times up olunca dusuk oncelik tekrar kabul ediliyor.

	private bool isCorrected;
	
	public MoveLayerScript backgroundLayerScript;
	void Awake ()
	{
		// Static field, so every instance that wakes reseeds the shared generator.
		R = new System.Random();
        trans = transform;
		backgroundLayerScript = Accessor.LayerPrefab_5.GetComponent<MoveLayerScript>();
	}

	public void InitShaker()
	{
		//shaker(otomatik cameraya verilen random sarsýntý) kameranýn hareketinin ne kadar olmasý gerekir kontrolunu yapmak gerek. bu yüzden layer sýnýrlarý bilinmeli.
		maxX = Accessor.GroundLeftBound.transform.position.x;//bir kenardan diðerine total bir mesafe hesaplýyoruz
		minX = Accessor.GroundRightBound.transform.position.x;
		//kameranýn editordeki viewportunun boyutuna göre kamera frame'ý ölçülüyor.
		cameraHalfWidth = (Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3( Accessor.SceneManagerScript.MainCamera.pixelWidth,0 ,0)).x - Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3( 0,0 ,0)).x)/2f;
		//layerin sol ve sað noktalarýdan kameranýn halfscreenwidth deðeri çýkarýlýyor. Böýlece kameranýn gerçekten gitmemesi gereken sýnýrlara ulaþýlmýþ oluyor.
		minX = minX - cameraHalfWidth;
		maxX = maxX + cameraHalfWidth;
	}
	void Update () 
	{
		
	}
	
	public void SetShaker(Vector3 rot, Vector3 pos, float shakeFreq, float smoothRotTime, float smoothPosTime, int priority)
	{
		// Acts on the shared Accessor instance, not necessarily on this one.
		Accessor.ShakerScript.isShakeActive = true;
		Accessor.ShakerScript.InitShakerVars(rot, pos, shakeFreq, smoothRotTime, smoothPosTime, priority);

		//mutlaka totalShakeTime = controlamounttime olmasý gerekmez. AMA eger controlamounttime > totalshaketime ise normal oyuuna devam edebiliyoruz.
		//(0.7f * shakeTime) mesela 0.7 saný kadar süre boyunca screen shake özelliðini aktif et, bundan sonra yavaþ yavaþ kýsmaya baþla
		// sonra shakeTime bittiðinde

		Accessor.ShakerScript.StartControlAmount(0.7f, Change.Decrease);

	}

	public void InitShakerVars(Vector3 rot, Vector3 pos, float shakeFreq, float smoothRotTime, float smoothPosTime, int priority)
	{
		RotateAmountX = rot.x;
		RotateAmountY = rot.y;
		RotateAmountZ = rot.z;
		
		PositionAmountX = pos.x;
		PositionAmountY = pos.y;
		PositionAmountZ = pos.z;

		ShakeFrequency = shakeFreq;

		SmoothRotateTime = smoothRotTime;
		SmoothPosTime = smoothPosTime;
		
		Priority = priority;
	}

	public IEnumerator StartShake()
	{
		// Starting at the full period makes the first frame pick a target right away.
		float delta = ShakeFrequency; // 10 =  1 / Shakefrequency
		
		//position'u lerp yapabilmek için velocity lazým. position ilk baþta bulunduðu yerden 40i yapacaksa , velocity önceki pozisyonu bekler small oranda secerek oraya gider.
		
		Vector3 posVelocity = new Vector3(0,0,0);
		//bu loop shake devam ediyorsa devam ediyor,
		//shake süresi bitince bu distance, bu target pos ondan... yavaþ yavaþlarla baþlangýç deðerine dönüyor.
		//shake durduðunda bulunduðu yerden default deðere dönmüyoruz. Direk default pozisyonu set ediyoruz.
		while( isShakeActive )
		{
			delta += Time.deltaTime;
			// A new random target is picked once per ShakeFrequency seconds.
			if( delta >= ShakeFrequency )
			{
				_nextSign++;
				_nextSign %= 2;
				
				float nextXRotateNumber = 0;
				float nextYRotateNumber = 0;
				float nextZRotateNumber = 0;
				
				// Uniform in [-amount, +amount]; for example amount 5 gives a value between -5 and
				// 5.
				nextXRotateNumber = (float)(R.NextDouble() * (RotateAmountX - - RotateAmountX) - RotateAmountX);
				nextYRotateNumber = (float)(R.NextDouble() * (RotateAmountY - - RotateAmountY) - RotateAmountY);
				nextZRotateNumber = (float)(R.NextDouble() * (RotateAmountZ - - RotateAmountZ) - RotateAmountZ);

				float nextXPosition = (float)(R.NextDouble() * (PositionAmountX - - PositionAmountX) - PositionAmountX);
				float nextYPosition = (float)(R.NextDouble() * (PositionAmountY - - PositionAmountY) - PositionAmountY);
				float nextZPosition = (float)(R.NextDouble() * (PositionAmountZ - - PositionAmountZ) - PositionAmountZ);
				
				targetPosition = new Vector3(nextXPosition, nextYPosition, nextZPosition);
				targetRotation = new Vector3(nextXRotateNumber, nextYRotateNumber, nextZRotateNumber);

				//rotation 360 tam olmuyorsa ( 0 - 360) arasý olmuyorsa uygun + 360 ile düzelt (-30 dereçe = 360 - 30)
				
				if (targetRotation.z < 0)
				{
					targetRotation.z += 360;
				}
				if (targetRotation.x < 0)
				{
					targetRotation.x += 360;
				}
				if (targetRotation.y < 0)
				{
					targetRotation.y += 360;
				}

				// Keeps any leftover time so the next period is not lost.
				delta %= ShakeFrequency;
			}

			//pozisyon lerp yapýlýyor.

			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref posVelocity, SmoothPosTime);

			//shake senaryo kallanýldýðý sýrada ekraný shaklarken vallarix bir yere gitmesini engelleyebilecek fonksiyon
			float possibleX;
			// Keeps the camera inside the limits from the background layer while it shakes.
			if(transform.position.x > (possibleX = backgroundLayerScript.CalculatePossibleX(true)) )
			{
				transform.position = new Vector3(possibleX, transform.position.y, transform.position.z);
			}
			else if(transform.position.x < (possibleX = backgroundLayerScript.CalculatePossibleX(false)) )
			{
				transform.position = new Vector3(possibleX, transform.position.y, transform.position.z);
			}
			
			yield return new WaitForEndOfFrame();
		}

		// When the shake ends, the camera eases back to the origin.
		StartCoroutine(ReturnOriginalCoroutine());
	}

	//bu fonksiyonu baþka yerlerden coroutine ile baðlayýnca tüm sistemi bozuyor. IEnumerator ile ama target fonksiyon
	//IEnumerator olmadan çalýþtýrýlýrsa çalýþýyor.

	//bir nevi hazýrlýkla baþlayacak. yavaþ yavaþ shake efekti artacak ta artacak. (yolculuk baþlamadan önceki ilk hazýrlýk süremiz bu). daha sonra totaltime
	// ile beraber normale devam et. Zýrt diye devam edilmesi performans gerektirdiðinden yavaþ yavaþ bunu kontrol ediyoruz.
	//sonrada efek çýkýyor, yavaþ yavaþ yumuþatýyoruz , x ye lerp yapar gibi y hesapla(zaman bazlý) amount * timedelta / totalshaketime

	//kaç birim süre içinde bu iþi yapacaðýz. yani mesela 0.7f = yüzde 70 i kadar x zamanda bu iþi yap. amount * timedelta / totalshaketime
	public IEnumerator ControlAmount(float time, Change change)
	{
		//var olan amount parametreaelrini ata.
		ControlAmountTime = time;

		// Increase starts from zero and Decrease from the current amounts; the originals are saved
		// below as the step base.
		double curRotationX = change == Change.Increase ? 0 : RotateAmountX;
		double curRotationY = change == Change.Increase ? 0 : RotateAmountY;
		double curRotationZ = change == Change.Increase ? 0 : RotateAmountZ;

		double curPosX = change == Change.Increase ? 0 : PositionAmountX;
		double curPosY = change == Change.Increase ? 0 : PositionAmountY;
		double curPosZ = change == Change.Increase ? 0 : PositionAmountZ;

		float deltaTime = 0;
		float curTime = 0;

		// deltaTime is zero here, so these first steps are zero; they are recomputed inside the
		// loops.
		float stepRotX = (float)(RotateAmountX * deltaTime / time);
		float stepRotY = (float)(RotateAmountY * deltaTime / time);
		float stepRotZ = (float)(RotateAmountZ * deltaTime / time);

		float stepPosX = (float)(PositionAmountX * deltaTime / time);
		float stepPosY = (float)(PositionAmountY * deltaTime / time);
		float stepPosZ = (float)(PositionAmountZ * deltaTime / time);

		double rotateAmountX = RotateAmountX;
		double rotateAmountY = RotateAmountY;
		double rotateAmountZ = RotateAmountZ;
		
		double positionAmountX = PositionAmountX;
		double positionAmountY = PositionAmountY;
		double positionAmountZ = PositionAmountZ;

		RotateAmountX = curRotationX;
		RotateAmountY = curRotationY;
		RotateAmountZ = curRotationZ;
		PositionAmountX = curPosX;
		PositionAmountY = curPosY;
		PositionAmountZ = curPosZ;

		//shake baþlat
		StartCoroutine(StartShake());

		//sonrasýnda bu fonsksiyon çalýþýr.
		//giderek azaltmak için kullanýlýyor
		if(change == Change.Decrease)
		{
			while(curTime < ControlAmountTime)
			{
				deltaTime = Time.deltaTime;
				curTime += deltaTime;

				// Each step is amount*dt/time; over `time` seconds the total removed is close to
				// the full amount, leaving about zero.
				stepRotX = (float)(rotateAmountX * deltaTime / time);
				stepRotY = (float)(rotateAmountY * deltaTime / time);
				stepRotZ = (float)(rotateAmountZ * deltaTime / time);
				
				stepPosX = (float)(positionAmountX * deltaTime / time);
				stepPosY = (float)(positionAmountY * deltaTime / time);
				stepPosZ = (float)(positionAmountZ * deltaTime / time);

				curRotationX -= stepRotX;
				curRotationY -= stepRotY;
				curRotationZ -= stepRotZ;
				
				curPosX -= stepPosX;
				curPosY -= stepPosY;
				curPosZ -= stepPosZ;

				RotateAmountX = curRotationX;
				RotateAmountY = curRotationY;
				RotateAmountZ = curRotationZ;

				PositionAmountX = curPosX;
				PositionAmountY = curPosY;
				PositionAmountZ = curPosZ;
				
				
				yield return null;
			}

			// Stopping the shake makes StartShake go into its return-to-origin step.
			isShakeActive = false;
		}
		//post bomb disabled ýse yavaþ yavaþ 0 dan targetýndeki sayýya kadar çýkýyor , sonrasýnda shake efect devam ediyor
		else if (change == Change.Increase)
		{
			while(curTime < ControlAmountTime)
			{
				deltaTime = Time.deltaTime;
				curTime += deltaTime;
				
				stepRotX = (float)(rotateAmountX * deltaTime / time);
				stepRotY = (float)(rotateAmountY * deltaTime / time);
				stepRotZ = (float)(rotateAmountZ * deltaTime / time);

				stepPosX = (float)(positionAmountX * deltaTime / time);
				stepPosY = (float)(positionAmountY * deltaTime / time);
				stepPosZ = (float)(positionAmountZ * deltaTime / time);
				
				curRotationX += stepRotX;
				curRotationY += stepRotY;
				curRotationZ += stepRotZ;

				curPosX += stepPosX;
				curPosY += stepPosY;
				curPosZ += stepPosZ;
				
				RotateAmountX = curRotationX;
				RotateAmountY = curRotationY;
				RotateAmountZ = curRotationZ;

				PositionAmountX = curPosX;
				PositionAmountY = curPosY;
				PositionAmountZ = curPosZ;

				yield return null;
			}
			
			// Increase also ends the shake once the amounts reach full size.
			isShakeActive = false;
		}
			//time first kýsmý kadar shake etkisi ve daha fazla arttýrýyor. ekranýn 0.7 faktoru kadar bir süre boyunca
		else
		{
			// Stable keeps the amounts and never clears isShakeActive, so the shake goes on.
			while(curTime < ControlAmountTime)
			{
				curTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void ReturnToOriginalPos()
    {
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		Accessor.SoundManagerScript.Stop_ScreenShakeSounds();
	}

	public IEnumerator ReturnOriginalCoroutine()
	{
		Accessor.SoundManagerScript.Stop_ScreenShakeSounds();
		Vector3 posVelocity = new Vector3(0,0,0);//lerp iþlemide direk gitmek yerine yavaþlayarak gitsin istiyoruz
		
		bool shouldCont = true;
		while(shouldCont)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, Vector3.zero, ref posVelocity, SmoothPosTime);//default hale getir.

			// Exact equality; SmoothDamp may take many frames to land exactly on zero.
			if(transform.localPosition == Vector3.zero)
			{
				shouldCont = false;
			}
			yield return null;
		}
		transform.localPosition = Vector3.zero;
	}

	public void StartControlAmount(float time, Change change)
	{
		{
			// A time above 0.7 picks the long sound and anything else the short one.
			if(time > 0.7f) // yavaþ yavaþ 0.7 kýsmýna kadar gelinecekse ya da 0.7 kadar sarsýntý yapýlacaksa
				Accessor.SoundManagerScript.Play_ScreenShakeLongSound();//ne kadar gidiyor hiçbirþey onemli deðil bomba patlatýlmýþsa bu sesi ötsün.
			else
				Accessor.SoundManagerScript.Play_ScreenShakeShortSound();

			// Stops every coroutine on this object, including a running shake and a return, before
			// restarting.
			StopAllCoroutines();
			StartCoroutine(ControlAmount(time,change));
		}
	}
	/// <summary>
	/// Camera shake islevini baslat.
	/// Rotation ve Position optional , shakeFreq ayrý vardýr.
	/// isShakeActive = bu fonksiyonun ýsýnýn bittigine karar vermek icin lizem.
	/// </summary>
	public void StartShakeCoroutine()
	{
		StopAllCoroutines();
		Accessor.SoundManagerScript.Play_ScreenShakeLongSound();
		StartCoroutine(StartShake());
	} 
	public enum Change
	{
		Increase, Decrease, Stable
	}
}
