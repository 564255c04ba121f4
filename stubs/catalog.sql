-- Stand-in for the Elements catalogue (a Jet .psa file, which nothing here can open or make):
-- its two tables with a few sample rows, for the Mono.Data.Sqlite entry in src/App.config.
-- Build it with: sqlite3 catalog.db < stubs/catalog.sql
DROP TABLE IF EXISTS FolderTable;
DROP TABLE IF EXISTS ImageTable;
CREATE TABLE FolderTable (fFolderId INT, fFolderName TEXT, fParentFolderId INT);
CREATE TABLE ImageTable (fImageOriginalFileName TEXT, fImageOriginalFilePath TEXT, fMediaFullPath TEXT, fFolderInfoArray BLOB);
-- Tag 5 comes before its parent 4; tag 2 is an empty-named level between People and Anna.
INSERT INTO FolderTable VALUES (1, 'People', 0);
INSERT INTO FolderTable VALUES (2, '', 1);
INSERT INTO FolderTable VALUES (3, 'Anna', 2);
INSERT INTO FolderTable VALUES (5, 'Paris', 4);
INSERT INTO FolderTable VALUES (4, 'Places', 0);
-- fFolderInfoArray: 100 little-endian 32-bit tag ids, a 0 ending the list.
INSERT INTO ImageTable VALUES ('beach.jpg', 'photos/2024/', 'photos/2024/beach.jpg', CAST(X'0300000005000000' || zeroblob(392) AS BLOB));
INSERT INTO ImageTable VALUES ('empty.jpg', 'photos/2024/', 'photos/2024/empty.jpg', zeroblob(400));
INSERT INTO ImageTable VALUES ('scan.png', 'photos/scans/', 'photos/scans/scan.png', CAST(X'01000000' || zeroblob(396) AS BLOB));
