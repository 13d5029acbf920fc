using UnityEngine;

/// <summary>
/// The animals sit at fixed indices: 0 is the dog, 1 the cat, 2 the elephant. The casts below
/// depend on this order.
/// </summary>
public class Circus : MonoBehaviour
{
	// animals
	public class Animal
	{
		public void ReceiveFood() {}
	}

	public class Dog : Animal
	{
		public int Happiness = 10;

		public void ThrowStick ()
		{
			Happiness += 5;
		}
	}

	public class Cat : Animal
	{
		public int Happiness = 10;

		public void GiveMouseToy ()
		{
			Happiness += 5;
		}
	}

	public class Elephant : Animal
	{
		public int Happiness = 10;

		public void GiveBall ()
		{
			Happiness += 5;
		}
	}

	private int LastFeedTime;
	private Dog Snoopy = new Dog();
	private Cat Fluffy = new Cat();
	private Elephant Carl = new Elephant();
	private Animal[] Animals = new Animal[3];
	private int TimeBetweenFeeding = 10;

	void Start ()
	{
		Animals[0] = Snoopy;
		Animals[1] = Fluffy;
		Animals[2] = Carl;
	}

	void Update ()
	{
		// fee all animals every 10 seconds
		if (LastFeedTime + TimeBetweenFeeding <= Time.time) {
			FeedAnimals();
			LastFeedTime = (int) Time.time;
		}

		// play with animals that dont have enough happiness
		PlayWithAnimals();

		// Train animals if trainer is available
		TrainAnimals ();
	}

	private void FeedAnimals()
	{
		// Loop through animal types and feed them
		foreach (Animal animal in Animals) {
			animal.ReceiveFood();
		}
	}

	// Loop through animals types and if they're too unhappy
	// create and call their associated minigame
	private void PlayWithAnimals()
	{
		for (int i = 0; i < Animals.Length; ++i)
		{
			if (i == 0) {
				Dog dog = (Dog)Animals [0];
				// Only happiness below 5 triggers play, and each play adds 5.
				if (dog.Happiness < 5)
				{
					dog.ThrowStick();
				}
			}
			if (i == 1) {
				Cat cat = (Cat)Animals [1];
				if (cat.Happiness < 5)
				{
					cat.GiveMouseToy();
				}
			}
			if (i == 2) {
				Elephant elephant = (Elephant)Animals [2];
				if (elephant.Happiness < 5)
				{
					elephant.GiveBall();
				}
			}
		}
	} 

	// Loop through animal types and if any are unhappy and Trainer is available.
	// Then make trainer train the ones that are unhappy
	private void TrainAnimals()
	{
		for (int i = 0; i < Animals.Length; ++i) {
			if (i == 0) {
				Dog dog = (Dog)Animals [0];
				// This needs a GameObject named "Trainer" with a Trainer component. Training makes
				// it unavailable, so at most one animal is trained per call.
				if (GameObject.Find ("Trainer").GetComponent<Trainer> ().Available) {
					GameObject.Find ("Trainer").GetComponent <Trainer> ().TrainAnimal (dog);
				}
			}
			if (i == 1) {
				Cat cat = (Cat)Animals [1];
				if (GameObject.Find ("Trainer").GetComponent<Trainer> ().Available) {
					GameObject.Find ("Trainer").GetComponent <Trainer> ().TrainAnimal (cat);
				}
			}
			if (i == 2) {
				Elephant elephant = (Elephant)Animals [2];
				if (GameObject.Find ("Trainer").GetComponent<Trainer> ().Available) {
					GameObject.Find ("Trainer").GetComponent <Trainer> ().TrainAnimal (elephant);
				}
			}
		}
	}
}


public class Trainer : MonoBehaviour
{
	public bool Available = true;

	/// <summary>
	/// Each overload only blocks the trainer for 5 seconds. Invoke finds BecomeAvailable by its
	/// name string, so renaming it stops the trainer from becoming available again.
	/// </summary>
	public void TrainAnimal(Circus.Dog dog) {
		Available = false;
		Invoke ("BecomeAvailable", 5); // default trainer takes 5 seconds to train
	}

	public void TrainAnimal(Circus.Cat cat) {
		Available = false;
		Invoke ("BecomeAvailable", 5);
	}

	public void TrainAnimal(Circus.Elephant elephant) {
		Available = false;
		Invoke ("BecomeAvailable", 5);
	}

	private void BecomeAvailable() {
		Available = true;
	}
}
