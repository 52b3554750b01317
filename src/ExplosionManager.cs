/*
 * Kills enemies by explosion. The area methods pick targets from the enemy collector's in-bounds
 * enemies, skipping the enemy the character currently occupies, and pass the list to a coroutine.
 * That coroutine kills them all at once and then plays one explosion effect per frame.
 * ExplodeEnemy does the same for one enemy with no delay, and ExplodeObstacle only deactivates the
 * obstacle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionManager : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    public void ExplodeEnemiesInArea(float explosionRadius){
        List<Enemy> explodeEnemyList = new List<Enemy>();
        CharacterScript charScript;
        EnemyCollector enemyCollectorScript;
        
        charScript = Accessor.CharacterScript;
        enemyCollectorScript = Accessor.EnemyCollector;

        // Unlimited radius
        if(explosionRadius == -1) {
            // A radius of -1 selects every in-bounds enemy except the host, but only while the
            // character is inside an enemy. Otherwise this branch adds nothing and the coroutine
            // gets an empty list.
            foreach(Enemy enemy in enemyCollectorScript.enemiesInBounds) {
                if(charScript.IsInEnemy && enemy.gameObject.GetInstanceID() !=
                   charScript._curParentEnemy.gameObject.GetInstanceID()) {
                    explodeEnemyList.Add(enemy);
                }
            }
        }
        // Limited radius
        else {
            foreach(Enemy enemy in enemyCollectorScript.enemiesInBounds) {
                // If character is in enemy
                if(charScript.IsInEnemy) {
                    // The area is centred on the host enemy's mesh bounds, and the host itself is
                    // excluded.
                    if(Utilities.InAreaAccordingToBounds(charScript._curParentEnemy.bodyMeshRenderer.bounds, explosionRadius, enemy.bodyMeshRenderer.bounds) &&
                       enemy.gameObject.GetInstanceID() != charScript._curParentEnemy.gameObject.GetInstanceID()) {
                        explodeEnemyList.Add(enemy);
                    } 
                }
                // If character is not in enemy
                else {
                    // Outside an enemy, the centre area is a box at the character's position with
                    // the size of lumBounds.
                    Bounds charBounds = new Bounds(charScript.transform.position, Accessor.CharacterGenericScript.lumBounds.size);
                    if(Utilities.InAreaAccordingToBounds(charBounds, explosionRadius, enemy.bodyMeshRenderer.bounds)) {
                        explodeEnemyList.Add(enemy);
                    }
                }
            }
        }
        StartCoroutine(ExplosionCoroutine(explodeEnemyList));
    }

    // Limited explosion radius
    public void ExplodeEnemiesInArea(Bounds targetBounds, float explosionRadius) {
        // Same selection as the limited case above, but centred on the caller's bounds; the host
        // enemy is still skipped when the character is inside one.
        List<Enemy> explodeEnemyList = new List<Enemy>();
        CharacterScript charScript;
        EnemyCollector enemyCollectorScript;
        
        charScript = Accessor.CharacterScript;
        enemyCollectorScript = Accessor.EnemyCollector;

        foreach(Enemy enemy in enemyCollectorScript.enemiesInBounds) {

            // If character is in enemy
            if(charScript.IsInEnemy) {
                if(Utilities.InAreaAccordingToBounds(targetBounds, explosionRadius, enemy.bodyMeshRenderer.bounds) &&
                   enemy.gameObject.GetInstanceID() != charScript._curParentEnemy.gameObject.GetInstanceID()) {
                    explodeEnemyList.Add(enemy);
                }                           
            }
            // If character is not in enemy
            else {
                if(Utilities.InAreaAccordingToBounds(targetBounds, explosionRadius, enemy.bodyMeshRenderer.bounds)){
                    explodeEnemyList.Add(enemy);
                }
            }
        }
        StartCoroutine(ExplosionCoroutine(explodeEnemyList));
    }

    public void ExplodeEnemies(List<Enemy> enemyList){
        // The caller's list is passed on as is and is cleared by the coroutine once the kills are
        // done.
        StartCoroutine(ExplosionCoroutine(enemyList));
    }


    IEnumerator ExplosionCoroutine(List<Enemy> explodeEnemyList){
        // Every target is killed in the first pass, within one frame, and its effect position is
        // taken from RelocateExplodeParticles just before its kill. Example: three enemies die at
        // once, and their three effects appear over three successive frames.
        List<Vector3> explodePosList = new List<Vector3> ();
        foreach(var e in explodeEnemyList){
            explodePosList.Add (e.RelocateExplodeParticles());
            Accessor.EnemyCollector.InstantKill(e, KillType.ByBonus);
        }
        
        explodeEnemyList.Clear();

        foreach (var pos in explodePosList) {
            Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(pos);
            // Waiting for the end of the frame spreads the effects one per frame instead of
            // spawning them together.
            yield return new WaitForEndOfFrame();
        }
    }

    public void ExplodeEnemy(Enemy enemy) {
        Accessor.ParticleManagerScript.Activate_Mon_FX_Explode(enemy.RelocateExplodeParticles());
        Accessor.EnemyCollector.InstantKill(enemy, KillType.ByBonus);
    }

    public void ExplodeObstacle(IObstacle obstacle){
        obstacle.Deactivate();
    }
}
