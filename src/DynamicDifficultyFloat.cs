/*
 * Holds a float that lies between an easy and a hard bound and is chosen once an owner registers.
 * register rolls it from hard toward easy, shaped by the DynamicDifficultyManager bias and
 * reserved share, and improve later moves it toward easy at a cost in assist points. Before
 * registration Value reads 0 and ignores writes, except in the editor outside play mode, where it
 * reads the hard bound. Only one owner holds it at a time: another owner cannot register or reset
 * it until the holder resets.
 */
using UnityEngine;

[System.Serializable]
public class DynamicDifficultyFloat
{
    [SerializeField] string m_display_name = string.Empty;
    [SerializeField] float m_value_easy;
    [SerializeField] float m_value_hard;
    /// <summary>
    /// Assist points priced for the full span between easy and hard in improve.
    /// </summary>
    [SerializeField] int m_assist_points;
    
    MonoBehaviour m_owner;
    float m_value;

    public DynamicDifficultyFloat(string name, int assist_points, float value_easy, float value_hard)
    {
        m_display_name = name;
        m_assist_points = assist_points;
        m_value_easy = value_easy;
        m_value_hard = value_hard;
    }

    public DynamicDifficultyFloat(DynamicDifficultyFloat other)
    {
        // Owner and current value are not copied, so the copy starts unregistered.
        m_display_name = other.m_display_name;
        m_assist_points = other.AssistPoints;
        m_value_easy = other.m_value_easy;
        m_value_hard = other.m_value_hard;
    }

    public int AssistPoints
    {
        get { return m_assist_points; }
    }

    public bool IsOptimal
    {
        get
        {
            // True when no assist points are set, the bounds are equal or the value already sits
            // at easy.
            return (m_assist_points == 0) || m_value_easy == m_value_hard || m_value == m_value_easy;
        }
    }

    public bool IsRegistered
    {
        get
        {
            return m_owner != null;
        }
    }

    public float Value
    {
        get
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                return m_value_hard;
            }

            // Unregistered reads return 0 and writes are ignored.
            return IsRegistered ? m_value : 0f;
        }

        set
        {
            if (!IsRegistered)
            {
                return;
            }

            m_value = value;
        }
    }

    public override string ToString()
    {
        return string.Format("[DDF: Name={0}, Owner={1}, AssistPoints={2}, Value={3}, Easy={4}, Hard={5}, IsOptimal={6}]", m_display_name, m_owner, m_assist_points, m_value, m_value_easy, m_value_hard, IsOptimal);
    }

    public void set_new_values(float value_easy, float value_hard)
    {
        m_value_easy = value_easy;
        m_value_hard = value_hard;
    }

    public void register(MonoBehaviour owner)
    {
        if (!reset(owner))
        {
            return;
        }

        m_owner = owner;

        //If both easy and hard values are the same, no point in applying modifications
        if (m_value_easy == m_value_hard)
        {
            m_value = m_value_hard;
            return;
        }

        float bias = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.DynamicExponentialBias;
        float reservation = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.ValueReserved;
        // Random.value raised to the bias skews the roll toward hard when the bias is above 1.
        // Hard 2, easy 6, reservation 0.25, random 0.5 and bias 2 give 2 + 4 × 0.75 × 0.25 = 2.75.
        m_value = m_value_hard + (m_value_easy - m_value_hard) * (1f - reservation) * Mathf.Pow(Random.value, bias);
    }

    public bool reset(MonoBehaviour owner)
    {
        // A holder other than the caller blocks the reset; otherwise the value returns to hard and
        // the float is unregistered.
        if (m_owner != null && m_owner != owner)
        {
            return false;
        }

        m_owner = null;
        m_value = m_value_hard;
        return true;
    }

    //This assumes that m_value_easy > m_value_hard
    public int improve(int max_ap_spend)
    {
        if (m_owner == null)
        {
            // int.MaxValue signals that nothing could be improved.
            return int.MaxValue;
        }

        //That's pretty arbitrary. Used this as a ticket/skip to move to hard mode without messing too much about making the improvement algorithm better
        if (m_assist_points == 0)
        {
            return int.MaxValue;
        }
        
        if (m_value_easy == m_value_hard)
        {
            return int.MaxValue;
        }

        // A random share of the gap to easy, priced as a share of the full span and rounded up.
        // Easy 6, hard 2, value 3, 10 points and random 0.5 give a step of 1.5 costing ceil(3.75)
        // = 4.
        float modifier = Random.value * (m_value_easy - m_value);
        int assist_points = Mathf.CeilToInt(m_assist_points * (modifier / (m_value_easy - m_value_hard)));

        if (assist_points > max_ap_spend)
        {
            // Capped spending shrinks the step to match: with max_ap_spend 2 the step is 2/10 × 4
            // = 0.8, so the value becomes 3.8.
            assist_points = max_ap_spend;
            modifier = (float)assist_points / (float)m_assist_points * (m_value_easy - m_value_hard);
        }

        m_value += modifier;
        // The value is clamped within the two bounds, whichever is larger.
        m_value = Mathf.Clamp(m_value, Mathf.Min(m_value_easy, m_value_hard), Mathf.Max(m_value_easy, m_value_hard));

        return assist_points;
    }
}
