/*
 * Sets the objective icon sprite, and the button's normal sprite when a button is assigned, from
 * an inspector list keyed by LevelType.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetObjectiveIcon : MonoBehaviour
{
  [SerializeField] private UISprite m_sprite;
  [SerializeField] private UIButton m_button;
  [SerializeField] private List<ObjectiveIconDefinition> m_definitions;

  public void populate(LevelType level_type)
  {
    // The first matching definition wins. With no match, the sprite is left unchanged.
    for (int index = 0; index < m_definitions.Count; index++)
      if (m_definitions[index].LevelType == level_type)
      {
        m_sprite.spriteName = m_definitions[index].SpriteName;
        if (m_button != null)
          m_button.normalSprite = m_definitions[index].SpriteName;
        return;
      }
  }

  #region private
  /// <summary>
  /// A single inspector row that pairs a level type with a sprite name.
  /// </summary>
  [System.Serializable]
  private class ObjectiveIconDefinition
  {
    [SerializeField] private string m_sprite_name;
    [SerializeField] private LevelType m_level_type = LevelType.Invalid;

    public LevelType LevelType
    {
      get { return m_level_type; }
    }

    public string SpriteName
    {
      get { return m_sprite_name; }
    }
  }
  #endregion
}
