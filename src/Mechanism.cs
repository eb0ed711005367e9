/*
 * Drives a level's mechanism display. Init activates the mechanism object and the boilers named
 * for the level, and places each boiler relative to its entry cell. Run lights lamps on each
 * placed cell from its tubes and rotation, then shortens the group-0 tweens of the mechanism and
 * the active boilers. Reset is called from the next Init and undoes that shortening, with
 * flagReset marking that it is pending. Run and Reset therefore have to alternate, or the
 * durations compound.
 */
using UnityEngine;
using System.Linq;

public class Mechanism : MonoBehaviour
{
    public GameObject[] mechanism;
    public GameObject[] boilers;
    public GameObject currentMechanism;
    /// <summary>
    /// True between Run and the next Reset; it keeps durations from being multiplied back when they
    /// were never shortened.
    /// </summary>
    private bool flagReset;

    void Start()
    {
        flagReset = false;
    }
    /// <summary>
    /// Инициализация Механизма уровня
    /// </summary>
    /// <param name="numMechanism">Номер типа механизма)</param>
    /// <param name="numBoilers">Массив номеров типов колб)</param>
    public void Init(int numMechanism, int[] numBoilers)
    {
        // Reset has to run before the new mechanism and boilers are chosen. It restores the
        // objects sped up by the last Run and only touches boilers that are still active.
        if (currentMechanism && flagReset)
        {
            Reset();
        }
        foreach (var mech in mechanism)
        {
            if (mech.name == "Mechanism"+numMechanism)
            {
                currentMechanism = mech;
                mech.SetActive(true);
            }
            else mech.SetActive(false); 
        }
        foreach (var objBo in boilers)
        {
            objBo.SetActive(false);
            // numBoilers[i] is paired with CellManager.enters[i], so both need the same order, and
            // enters needs at least as many entries as numBoilers.
            for (int i = 0; i < numBoilers.Length; i++)
            {
                if (objBo.name == "Boiler" + numBoilers[i])
                {
                    float Pos;
                    // The offset is half the cell height scaled by the template's y scale, plus
                    // half the boiler sprite height.
                    Pos = Level.level_list[CellManager.enters[i].index].GetComponent<UIWidget>().height * Level.templates[CellManager.number_template].scale.y/2 + objBo.GetComponent<UISprite>().height/2 ;
                    // The world position is copied first, so the offset can then be added in the
                    // boiler's local space.
                    objBo.transform.position = Level.level_list[CellManager.enters[i].index].transform.position;
                    Vector3 Pos2 = objBo.transform.localPosition;
                    objBo.transform.localPosition = new Vector3(Pos2.x, Pos2.y + Pos, 0);
                    objBo.SetActive(true);    
                }
            }
            
        }
    }
    /// <summary>
    /// Запуск механизма в работу
    /// </summary>
    public void Run()
    {
        int mRotate = 0;
        for (int i = 0, count = CellManager.cell_list.Count; i < count; i++)
        {
            // Each cell's rotation is read fresh. Lamps for green, red and blue tubes burn for 4,
            // 3 and 2 seconds.
            mRotate = Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().rotateState;
        
            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().green, mRotate,
    Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img, 4f);
            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().red, mRotate,
    Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img, 3f);
            TurnOnLight(Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellData>().blue, mRotate,
    Level.level_list[CellManager.cell_list[i].cell_ID].GetComponent<CellGetChild>().light_img, 2f);
        }

        Transform[] MechTweens = currentMechanism.transform.GetComponentsInChildren<Transform>(true);
        // GetComponentsInChildren includes the root, so the name filter skips it, along with any
        // child that shares its name.
        foreach (var obj in MechTweens.Where(obj => obj.gameObject.name != (currentMechanism).name))
        {
            UITweener[] Tweeners = obj.GetComponents<UITweener>();
            foreach (UITweener twn in Tweeners)
            {
                // Only group-0 tweens are shortened: five times for the mechanism and three times
                // for boilers. Reset multiplies by the same factors.
                if (twn.tweenGroup == 0) twn.duration /= 5;
            }
        }

        foreach (var objBo in boilers)
        {
            if (objBo.activeSelf)
            { 
                MechTweens = objBo.transform.GetComponentsInChildren<Transform>(true);
                foreach (var obj in MechTweens.Where(obj => obj.gameObject.name != (objBo).name))
                {
                    UITweener[] Tweeners = obj.GetComponents<UITweener>();
                    foreach (UITweener twn in Tweeners)
                    {
                        if (twn.tweenGroup == 0) twn.duration /= 3;
                    }
                }
            }
        }
        // Marks the speed-up as pending, so the next Init restores it.
        flagReset = true;
    }

    /// <summary>
    /// Работа лампочек на механизме исходя из трубок в ячейках
    /// </summary>
    /// <param name="tube">Активная трубка ячейки</param>
    /// <param name="rotation">Угол поворота 0-5</param>
    /// <param name="light_img">Массив лампочек</param>
    /// <param name="duration">Время горения сек</param>
    void TurnOnLight(int tube, int rotation, GameObject[] light_img, float duration)
    {
        // A tube of 0 or below lights nothing.
        if (tube > 0)
        {   //проходим по стенкам шестиугольника
            // Lamp i lights when the tube's joint at side (i + rotation) mod 6 is 1. For example,
            // rotation 2 makes lamp 0 read joint column 2 and lamp 4 read column 0.
            for (int i = 0; i < 6; i++)
            {   // получаем массив для вывода с учетом поворота
                if (Level.joints[tube, (i + rotation) % 6] == 1)
                {   // включаем на счет сторон и углов
                    // Lamps are only switched on here, never off.
                    light_img[i].SetActive(true);
                    light_img[i].GetComponent<TweenColor>().duration = duration; 
                    light_img[i].GetComponent<TweenColor>().PlayForward();                      
                }
            }
        }
    }

    private void Reset()
    {
        if (flagReset)
        {
            Transform[] MechTweens = currentMechanism.transform.GetComponentsInChildren<Transform>(true);
            foreach (var obj in MechTweens.Where(obj => obj.gameObject.name != (currentMechanism).name))
            {
                UITweener[] Tweeners = obj.GetComponents<UITweener>();
                foreach (UITweener twn in Tweeners)
                {
                    if (twn.tweenGroup == 0) twn.duration *= 5;
                }
            }

            foreach (var objBo in boilers)
            {
                if (objBo.activeSelf)
                {
                    MechTweens = objBo.transform.GetComponentsInChildren<Transform>(true);
                    foreach (var obj in MechTweens.Where(obj => obj.gameObject.name != (objBo).name))
                    {
                        UITweener[] Tweeners = obj.GetComponents<UITweener>();
                        foreach (UITweener twn in Tweeners)
                        {
                            if (twn.tweenGroup == 0) twn.duration *= 3;
                        }
                    }
                }
            }
            flagReset = false;
        }
    }
    
}
