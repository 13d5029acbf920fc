/*
 * Turns location ids into localized display names and builds random ship names for each faction. A
 * location is first mapped to an English key part, then looked up under the "General/" prefix, and
 * island names are upper-cased. A ship name joins one random entry from each of three word tables
 * held by a per-faction ShipNamesList subclass. Each call to GetRandomShipName creates a fresh
 * list object, which fills its tables and then picks from them. Factions without a list get a
 * fixed placeholder string.
 */
using UnityEngine;
using WelbeVel.Pirates.Enums;
using I2.Loc;

public class GetGameplayNames
{
    /// <summary>
    /// The switch only picks a key part and records whether the place is an island. Localization
    /// and casing happen once, after it.
    /// </summary>
    public static string GetLocationName(LocationID locationID)
    {
        // An id with no case keeps this empty string, so the lookup key becomes just "General/".
        string locationName = string.Empty;
        bool isIsland = false;

        switch (locationID)
        {
            case LocationID.Hub:
                locationName = "Araya Bay";
                break;
            case LocationID.Settlement_Havanna:
                locationName = "Havana";
                break;
            case LocationID.Settlement_Trinidad:
                locationName = "Trinidad";
                break;
            case LocationID.Settlement_FloridaKeys:
                locationName = "Florida Keys";
                break;
            case LocationID.Settlement_Nassau:
                locationName = "Nassau";
                break;
            case LocationID.Settlement_Jeremie:
                locationName = "Port Jeremie";
                break;
            case LocationID.Settlement_ClarenceTown:
                locationName = "Clarence Town";
                break;
            case LocationID.Settlement_PortAuPrince:
                locationName = "Port-au-Prince";
                break;
            case LocationID.Settlement_Tortuga:
                locationName = "Tortuga";
                break;
            case LocationID.Settlement_SantaClara:
                locationName = "Santa Clara";
                break;
            case LocationID.Settlement_TurkIslands:
                locationName = "Turk Islands";
                break;
            case LocationID.Settlement_SanJuan:
                locationName = "San Juan";
                break;
            case LocationID.Settlement_CaymanIslands:
                locationName = "Cayman Islands";
                break;
            case LocationID.Settlement_Batabano:
                locationName = "Batabano";
                break;
            case LocationID.Settlement_St_Augustine:
                locationName = "St. Augustine";
                break;
            case LocationID.Settlement_Tobago:
                locationName = "Tobago";
                break;
            case LocationID.Settlement_New_Providence:
                locationName = "New Providence";
                break;
            case LocationID.Settlement_Old_Providence:
                locationName = "Old Providence";
                break;
            case LocationID.Settlement_NorthPole:
                locationName = "North Pole";
                break;
            case LocationID.Settlement_Grenada:
                locationName = "Grenada";
                break;
            case LocationID.Island_Cuba:
                locationName = "Cuba";
                isIsland = true;
                break;
            case LocationID.Island_Florida:
                locationName = "Florida";
                isIsland = true;
                break;
            case LocationID.Island_Jamaica:
                locationName = "Jamaica";
                isIsland = true;
                break;
            case LocationID.Island_Easter:
                locationName = "EasterIsland";
                isIsland = true;
                break;
        }     

        // Every location, settlement or island, is looked up under the same "General/" prefix.
        string localization = ScriptLocalization.Get("General/" + locationName);

        // Only ids in the Island_ cases are shown in upper case; settlements keep the casing
        // returned by the lookup.
        if (isIsland)
        {
            localization = localization.ToUpper();
        }

        return localization;
    }

    /// <summary>
    /// With no argument the faction is None. None and any faction without a case return the literal
    /// "No Faction!", which is not localized.
    /// </summary>
    public static string GetRandomShipName(Factions Faction = Factions.None)
    {
        string shipName = string.Empty;

        switch (Faction)
        {
            case (Factions.None):
                shipName = "No Faction!";
                break;
            case (Factions.Pirate):
                shipName = new PirateShipNamesList().GenerateName();
                break;
            case (Factions.Spanish):
                shipName = new SpanishShipNamesList().GenerateName();
                break;
            case (Factions.Portuguese):
                shipName = new PortugueseShipNamesList().GenerateName();
                break;
            case (Factions.Dutch):
                shipName = new DutchShipNamesList().GenerateName();
                break;
            case (Factions.British):
                shipName = new BritishShipNamesList().GenerateName();
                break;
            case (Factions.French):
                shipName = new FrenchShipNamesList().GenerateName();
                break;
            default:
                shipName = "No Faction!";
                break;
        }

        return shipName;
    }

    /// <summary>
    /// Base for the faction name tables. A subclass only fills the three arrays in SetNames.
    /// GenerateName picks one entry from each array and joins them with no separator, so primary
    /// and secondary entries carry their own trailing space.
    /// </summary>
    public abstract class ShipNamesList
    {
        protected string[] NamePrimary;
        protected string[] NameSecondary;
        protected string[] NameTertiary;

        protected abstract void SetNames();

        /// <summary>
        /// SetNames runs on every call, so the arrays are rebuilt each time and are unset until the
        /// first call.
        /// </summary>
        public string GenerateName()
        {
            SetNames();
            string primaryName, secondaryName, tertiaryName;
            GetName(out primaryName, out secondaryName, out tertiaryName);
            return primaryName + secondaryName + tertiaryName;
        }

        /// <summary>
        /// Random.Range with int arguments excludes its upper bound, so each index stays inside its
        /// array. Each array must hold at least one entry, or the indexing fails.
        /// </summary>
        private void GetName(out string primaryName, out string secondaryName, out string tertiaryName)
        {
            primaryName = NamePrimary[Random.Range(0, NamePrimary.Length)];
            secondaryName = NameSecondary[Random.Range(0, NameSecondary.Length)];
            tertiaryName = NameTertiary[Random.Range(0, NameTertiary.Length)];
        }
    }

    /// <summary>
    /// One primary, 8 secondaries and 10 tertiaries give 80 names, such as "The Golden Dragon".
    /// </summary>
    public class PirateShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            NamePrimary = new string[] {
            "The "
            };

            // The empty entry drops the adjective, giving names such as "The Wolf".
            NameSecondary = new string[] {
            "Golden ",
            "Ghostly ",
            "Howling ",
            "Salty ",
            "Dirty ",
            "Wandering ",
            "Thirsty ",
            string.Empty
            };

            NameTertiary = new string[] {
            "Dragon",
            "Galleon",
            "Plague",
            "Sea-Dog",
            "Demon",
            "Hangman",
            "Doom",
            "Wolf",
            "Skull",
            "Chaos"
            };
        }
    }

    /// <summary>
    /// 5 × 9 × 9 gives 405 combinations, such as "Santa Maria del Mar". A trailing comma after the
    /// last initializer entry, here and in the tables below, adds no element.
    /// </summary>
    public class SpanishShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            NamePrimary = new string[] {
            "Santa ",
            "La ",
            "Dama ",
            "Señora ",
            "Nuestra "
            };

            NameSecondary = new string[]{
            "Sofia ",
            "Maria ",
            "Valeria ",
            "Esmeralda ",
            "Isabella ",
            "Camila ",
            "Regina ",
            "Ana ",
            "Diana "
            };

            NameTertiary = new string[]{
            "de la Rosa",
            "del Mar",
            "Belladonna",
            "Gloriosa",
            "Ardiente",
            "de los Cielos",
            "Ilustrado",
            "de Andalusia",
            "la Hermosa",
            };
        }
    }

    public class BritishShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            // "HMS " fills three of the six slots, so about half of the names start with it, such
            // as "HMS George the Great". 6 × 11 × 10 slot picks are possible.
            NamePrimary = new string[] {
            "HMS ",
            "HMS ",
            "HMS ",
            "Lord ",
            "Saint ",
            "King ",
            };

            NameSecondary = new string[]{
            "Edward ",
            "Andrew ",
            "James ",
            "Henry ",
            "Charles ",
            "Edgar ",
            "Rupert ",
            "John ",
            "William ",
            "George ",
            "Joseph "
            };

            NameTertiary = new string[]{
            "I",
            "II",
            "III",
            "the Great",
            "the Merciless",
            "of Portsmouth",
            "the Victorious",
            "of Glasgow",
            "of Dundee",
            "of Newcastle",
            };
        }
    }

    /// <summary>
    /// 1 × 9 × 8 gives 72 combinations, such as "Le Victor Royal".
    /// </summary>
    public class FrenchShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            NamePrimary = new string[] {
            "Le "
            };

            NameSecondary = new string[]{
             "Maxime ",
            "Antoine ",
            "Mathis ",
            "Clément ",
            "Valentin ",
            "Victor ",
            "Gaspard ",
            "Léo ",
            "Louís ",
            };

            NameTertiary = new string[]{
            "Glorieux",
            "Vigoureux",
            "Vaillant",
            "Imparable",
            "Royal",
            "de Toulon",
            "de Bordeaux",
            "de Marseille"
            };
        }
    }

    /// <summary>
    /// 5 × 10 × 7 gives 350 combinations, such as "Rainha Lúcia de Lisboa".
    /// </summary>
    public class PortugueseShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            NamePrimary = new string[] {
            "Senhora ",
            "Senhorita ",
            "Princesa ",
            "Rainha ",
            "La "
            };

            NameSecondary = new string[]{
            "Adriana ",
            "Calista ",
            "Catarina ",
            "Daniela ",
            "Emilia ",
            "Amanda ",
            "Anabela ",
            "Lúcia ",
            "Paulina ",
            "Sonia ",
            };

            NameTertiary = new string[]{
            "o Radiante",
            "o Espantosa",
            "Silenciosa",
            "o Ascendeu",
            "Real",
            "de Lisboa",
            "o Explorador"
            };
        }
    }

    /// <summary>
    /// 3 × 7 × 9 gives 189 combinations, such as "Baron Willem van Dyke".
    /// </summary>
    public class DutchShipNamesList : ShipNamesList
    {
        protected override void SetNames()
        {
            NamePrimary = new string[] {
            "Baron ",
            "Koning ",
            "Hertog ",
            };

            NameSecondary = new string[]{
            "Willem ",
            "Hans ",
            "Reuben ",
            "Hendrik ",
            "Rutger ",
            "Dedrick ",
            "Michiel ",
            };

            NameTertiary = new string[]{
            "van Dyke",
            "de Grote",
            "de Stralende",
            "de Jager",
            "de Ongeslagen",
            "de Moedige",
            "van Nassau",
            "de Ruyter",
            "van Aldenburg"
            };
        }
    }
}
