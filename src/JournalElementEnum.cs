/*
 * Names journal UI elements, grouped into Text, Button, GameObject and Image enums.
 */
using UnityEngine;

public class JournalElementEnum {

    public enum Text {
        DollCount, KeyCount, EnemyFamilyTypeTitle, EnemyFamilyTypeBody, EnemyDescriptionName, EnemyDescriptionSubName,
        EnemyTypeInfo, EnemyBehaviourInfo, EnemyIngestionInfo
    }
    /// <summary>
    /// Each of the three enemy families has a heading followed by four numbered name entries; four
    /// standalone buttons end the list.
    /// </summary>
    public enum Button {
        PoltergeistsHeading, PoltergeistsEnemyName1, PoltergeistsEnemyName2, PoltergeistsEnemyName3, PoltergeistsEnemyName4,
        ShapeshiftersHeading, ShapeshiftersEnemyName1, ShapeshiftersEnemyName2, ShapeshiftersEnemyName3, ShapeshiftersEnemyName4,
        DemonsHeading, DemonsEnemyName1, DemonsEnemyName2, DemonsEnemyName3, DemonsEnemyName4,
        EnemyTypeInfoButton, EnemyBehaviourInfoButton, EnemyIngestionInfoButton, SummonEnemyButton
    }
    public enum GameObject {
        ClueList, SelectorIcon, EnemyFamilyType, EnemyBehaviourType, EnemyIngestionType, EnemyDescription, WeaknessPrefab, EnemyWeaknesses, 
        TreeController, ItemPrefab, EnemyPages, Marker
    }
    public enum Image {
        EnemyImage
    }
}
